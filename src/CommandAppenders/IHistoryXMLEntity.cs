using System;

namespace Vision.DataAccess.CommandAppenders
{
    /// <summary>
    /// Интерфейс хранящей истории объекта.
    /// </summary>
    public interface IHistoryXMLEntity
    {
        /// <summary>
        /// Идентификатор сущности истории.
        /// </summary>
        object ID { get; set; }
        /// <summary>
        /// Has no documentation comment, unlike the other members. Its type is string, while ID is
        /// object, so the two may hold different values.
        /// </summary>
        string EntityUnique
        {
            set;
            get;
        }
        /// <summary>
        /// XML содержащей версию описываемого объекта.
        /// </summary>
        string VersionXML { get; set; }
        /// <summary>
        /// Дата создания версии объекта.
        /// </summary>
        DateTime VersionDate { get; set; }
    }
}
