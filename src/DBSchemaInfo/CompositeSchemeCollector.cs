/*
 * Queries a list of schema collectors in turn and returns the answer of the first one that does
 * not throw, gathering the errors of those that do. If every collector fails, the caller gets one
 * AggregateException holding them all. Each lookup method wraps its call in a lambda and hands it
 * to the shared Try helper, while Refresh instead goes to every collector. An obsolete
 * AggregateException subclass with the usual set of constructors is declared alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Vision.DataAccess.DBSchemaInfo
{
    [Serializable]
    [Obsolete]
    public class CompositeException : AggregateException
    {
        public CompositeException()
            : base()
        {
        }

        public CompositeException(string message)
            : base(message)
        {
        }

        public CompositeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public CompositeException(IEnumerable<Exception> innerExceptions)
            : base(innerExceptions)
        {
        }

        public CompositeException(params Exception[] innerExceptions)
            : base(innerExceptions)
        {
        }

        public CompositeException(string message, IEnumerable<Exception> innerExceptions)
            : base(message, innerExceptions)
        {
        }

        public CompositeException(string message, params Exception[] innerExceptions)
            : base(message, innerExceptions)
        {
        }

        protected CompositeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <example>
    /// ISchemeCollector collector = new CompositeSchemeCollector(
    ///		new MsSqlCollector(string a_strServerName, string a_strDbName, string a_strPath, string a_strLogin, string a_sPassword),
    ///		new MsSqlCollector(string a_strPath, string a_strLogin, string a_sPassword)
    ///		);
    /// </example>
    public class CompositeSchemeCollector : ISchemeCollector
    {
        /// <summary>
        /// Order here is the order in which Try asks collectors. The field is public, so callers
        /// may also change the list directly.
        /// </summary>
        public IList<ISchemeCollector> m_lstCollectors;

        /// <summary>
        /// Base constructor.
        /// </summary>
        public CompositeSchemeCollector()
        {
            m_lstCollectors = new List<ISchemeCollector>();
        }

        /// <summary>
        /// Extended constructor.
        /// </summary>
        /// <param name="a_colCollectors"></param>
        public CompositeSchemeCollector(IEnumerable<ISchemeCollector> a_colCollectors)
        {
            // Copies the sequence into a new list, so later changes to the passed collection do
            // not affect this instance. A null argument makes the List constructor throw
            // ArgumentNullException.
            m_lstCollectors = new List<ISchemeCollector>(a_colCollectors);
        }

        /// <summary>
        /// Extended constructor.
        /// </summary>
        /// <param name="a_colCollectors"></param>
        public CompositeSchemeCollector(params ISchemeCollector[] a_colCollectors)
        {
            m_lstCollectors = new List<ISchemeCollector>(a_colCollectors);
        }

        public void AddCollector(ISchemeCollector a_SchemeCollector)
        {
            Exceptions.ThrowIfNull(a_SchemeCollector);

            // Appended at the end, so the new collector is tried only after all earlier ones fail.
            m_lstCollectors.Add(a_SchemeCollector);
        }

        /// <summary>
        /// A result counts as success even when it is null, so a collector that returns null for an
        /// unknown name stops the search. Example: with A, B and C, if A throws and B returns, B's
        /// result comes back and A's exception is dropped. If all three throw, the
        /// AggregateException holds their three errors in that order. With no collectors the loop
        /// is skipped, and an AggregateException with no inner errors is thrown.
        /// </summary>
        private T Try<T>(Func<ISchemeCollector, T> a_getter)
        {
            List<Exception> list = new List<Exception>();


            foreach (ISchemeCollector collector in m_lstCollectors)
                try
                {
                    return a_getter(collector);
                }
                catch (Exception e)
                {
                    list.Add(e);
                }

            throw new AggregateException("Cannot fetch database schema information. See detailed errors in InnerExceptions", list);
        }

        public SchemeTable GetTable(string a_strTableName)
        {
            return this.Try<SchemeTable>(c => c.GetTable(a_strTableName));
        }

        public SchemeTable GetTable(string a_strTableName, bool a_bWithRelations)
        {
            return this.Try<SchemeTable>(c => c.GetTable(a_strTableName, a_bWithRelations));
        }

        public SchemeObjectCollection<SchemeTable> GetTables()
        {
            return this.Try<SchemeObjectCollection<SchemeTable>>(c => c.GetTables());
        }

        public SchemeObjectCollection<SchemeView> GetViews()
        {
            return this.Try<SchemeObjectCollection<SchemeView>>(c => c.GetViews());
        }

        public SchemeView GetView(string a_strViewName)
        {
            return this.Try<SchemeView>(c => c.GetView(a_strViewName));
        }

        public SchemeProcedure GetProcedure(string a_strProcedureName)
        {
            return this.Try<SchemeProcedure>(c => c.GetProcedure(a_strProcedureName));
        }

        public SchemeObjectCollection<SchemeProcedure> GetProcedures()
        {
            return this.Try<SchemeObjectCollection<SchemeProcedure>>(c => c.GetProcedures());
        }

        public void Refresh()
        {
            // Unlike the lookups, every collector is refreshed. An exception from one propagates
            // and leaves the later ones unrefreshed.
            foreach (ISchemeCollector collector in m_lstCollectors)
                collector.Refresh();
        }
    }
}
