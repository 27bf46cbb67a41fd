using System;

namespace Vision.DataAccess
{
    /// <summary>
    /// Represents the method that will handle an event that has a EntityEventArgs<TEntity> data
    /// </summary>
    /// <typeparam name="TEntity">The type of EntityEventArgs</typeparam>
    /// <typeparam name="TResult">The type of event return value (Finish of the event)</typeparam>
    /// <param name="a_oSender">Object that raised the event. </param>
    /// <param name="e">An EntityEventArgs<TEntity> that contains the event data. </param>
    public delegate TResult EntityEventHandler<TEntity, TResult>(object a_oSender, EntityEventArgs<TEntity> e)
        where TEntity : Entity;
}
