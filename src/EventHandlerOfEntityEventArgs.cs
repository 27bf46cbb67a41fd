using System;
using Vision.DataAccess;

namespace Vision.DataAccess
{
    /// <summary>
    /// Represents the method that will handle an event that has a EntityEventArgs data
    /// </summary>
    /// <param name="a_oSender">Object that raised the event. </param>
    /// <param name="e">An EntityEventArgs that contains the event data. </param> 
    public delegate void EventHandler<EntityEventArgs>(object a_oSender, EntityEventArgs e);
}
