using System;

namespace Vision.DataAccess
{
    /// <summary>Represents entity event information.</summary>

    public class EntityEventArgs : EventArgs
    {
        Entity m_entity;

        /// <summary>
        /// Constructs EntityEventArgs.
        /// </summary>
        public EntityEventArgs(Entity a_entity)
        {
            // The entity reference is kept as given, and a null value is accepted.
            m_entity = a_entity;
        }

        /// <summary>Gets the entity object.</summary>

        public Entity Entity
        {
            get
            {
                return m_entity;
            }
        }
    }
}
