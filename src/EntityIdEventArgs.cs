using System;
using Vision.DataAccess.EntityFeatures;

namespace Vision.DataAccess
{
    /// <summary>Represents entity event information.</summary>

    public class EntityIdEventArgs : EventArgs
    {
        private IEntityWithID m_entity;

        /// <summary>
        /// Constructs EntityIdEventArgs.
        /// </summary>
        public EntityIdEventArgs(IEntityWithID a_entity)
        {
            // Holds the entity through its ID interface, so handlers see only what IEntityWithID
            // exposes.
            m_entity = a_entity;
        }

        /// <summary>Gets the entity object.</summary>
        public IEntityWithID Entity
        {
            get
            {
                return m_entity;
            }
        }
    }
}
