using Vision.DataAccess;

namespace Vision.DataAccess
{
    /// <summary>
    /// Representuje metodę, która będzie obsługiwać zdarzenie dotyczące entity w DataAccess
    /// </summary>
    /// <typeparam name="TEntity">typ generycznego entity</typeparam>
    /// <param name="a_oSender">nadawca</param>
    /// <param name="e">argument zdarzenia</param>
    public delegate void EntityEventHandler<TEntity>(object a_oSender, EntityEventArgs<TEntity> e)
    where TEntity : Entity;
}
