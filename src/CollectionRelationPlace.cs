namespace Vision.DataAccess
{
    /// <summary>
    /// Defines place of the relation for CollectionRelations
    /// </summary>
    public enum CollectionRelationPlace { HasReference = 0, IsReferenced = 1 }

}
