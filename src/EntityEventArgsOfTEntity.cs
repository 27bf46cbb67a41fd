using System;

namespace Vision.DataAccess
{
    /// <summary>Represents entity event information.</summary>

    public class EntityEventArgs<TEntity> : EventArgs where TEntity : Entity
    {
        private TEntity m_entity;

        /// <summary>
        /// Constructs EntityEventArgs.
        /// </summary>
        public EntityEventArgs(TEntity a_entity)
        {
            // The entity is stored with its derived type, so handlers get a typed entity without a
            // cast.
            m_entity = a_entity;
        }

        /// <summary>Gets the entity object.</summary>

        public TEntity Entity
        {
            get
            {
                return m_entity;
            }
        }
    }
}
