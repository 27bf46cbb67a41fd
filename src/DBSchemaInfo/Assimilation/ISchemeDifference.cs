namespace Vision.DataAccess.DBSchemaInfo.Assimilation
{
    /// <summary>
    /// Различие в структуре БД.
    /// </summary>
    public interface ISchemeDifference
    {
        /// <summary>
        /// Получить различия свойств в схеме.
        /// </summary>
        PropertyDifferenceCollection GetPropertyDifferences();
    }
}
