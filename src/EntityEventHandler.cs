namespace Vision.DataAccess
{
    /// <summary>
    /// Defines function which can work with entity events
    /// </summary>
    public delegate void EntityEventHandler(object a_oSender, EntityEventArgs e);
}
