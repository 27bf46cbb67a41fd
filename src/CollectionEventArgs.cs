using System;

namespace Vision.DataAccess
{
    /// <summary>
    /// Represents EventArg information on the entity with the collection
    /// </summary>

    public class CollectionEventArgs : EventArgs
    {
        Entity m_entity;
        Collection m_collection;
        /// <summary>Constructs aggregated information of entity and collection</summary>
        /// <param name="a_Collection">Collection with the entity</param>
        /// <param name="a_entity">Entity </param>

        public CollectionEventArgs(Collection a_Collection, Entity a_entity)
        {
            // Both references are kept as given; the entity is not checked for being in the
            // collection.
            m_entity = a_entity;
            m_collection = a_Collection;
        }
        /// <summary>Gets Collection</summary>

        public Collection EventCollection
        {
            get
            {
                return m_collection;
            }
        }

        /// <summary>Gets Entity object</summary>
        public Entity EventEntity
        {
            get
            {
                return m_entity;
            }
        }
    }
}
