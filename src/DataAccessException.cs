using System;
using System.Runtime.Serialization;

namespace Vision.DataAccess
{
    /// <summary>
    /// Wyjątek zgłaszany przez obiektt klasy <see cref="DataAccess"/>
    /// </summary>
    [global::System.Serializable]
    public class DataAccessException : Exception
    {
        /// <summary>
        /// Tworzy  nowe instancje obiektu klasy <see cref="DataAccessException"/>
        /// </summary>
        public DataAccessException() { }
        /// <summary>
        /// Tworzy  nowe instancje obiektu klasy <see cref="DataAccessException"/>
        /// </summary>
        /// <param name="a_strMessage">Wiadomość wyjątku</param>
        public DataAccessException(string a_strMessage) : base(a_strMessage) { }
        /// <summary>
        /// Tworzy  nowe instancje obiektu klasy <see cref="DataAccessException"/>
        /// </summary>
        /// <param name="a_strMessage">Wiadomość wyjątku</param>
        /// <param name="a_excInner">Wyjątek zawierający ten wyjątek</param>
        public DataAccessException(string a_strMessage, Exception a_excInner) : base(a_strMessage, a_excInner) { }
        /// <summary>
        /// Tworzy  nowe instancje obiektu klasy <see cref="DataAccessException"/>
        /// </summary>
        /// <param name="info">Informacje o serializacji</param>
        /// <param name="context">Kontekst serializacji</param>
        protected DataAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
