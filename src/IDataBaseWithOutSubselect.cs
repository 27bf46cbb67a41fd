namespace Vision.DataAccess
{
    /// <summary>
    /// Znacznik fabryki bazy danych, która nie obsługuje podzapytań.
    /// </summary>
    public interface IDataBaseWithOutSubselect
    {
    }
}
