namespace Vision.DataAccess
{
    /// <summary>
    /// Inicjator zdarzeń kolekcji
    /// </summary>
    /// <param name="a_oSender">nadawca</param>
    public delegate void CollectionEventHandler(object a_oSender, CollectionEventArgs e);
}
