/*
 * Picks one schema collector by trying them in order and then sticks to it. Every lookup and
 * Refresh goes through Run, which remembers the first collector that succeeds and afterwards sends
 * all calls only to it.
 */
using System;

namespace Vision.DataAccess.DBSchemaInfo
{
    public class CompositeSchemeCollector2 : ISchemeCollector
    {
        public ISchemeCollector[] Collectors { get; }
        public ISchemeCollector WorkingCollector { get; private set; }

        public CompositeSchemeCollector2(params ISchemeCollector[] collectors)
        {
            Collectors = collectors;
        }

        public SchemeTable GetTable(string a_strTableName) => Run(a => a.GetTable(a_strTableName));

        public SchemeTable GetTable(string a_strTableName, bool a_bWithRelations) => 
            Run(a => a.GetTable(a_strTableName, a_bWithRelations));


        public SchemeObjectCollection<SchemeTable> GetTables() => Run(a => a.GetTables());


        public SchemeView GetView(string a_strViewName) => Run(a => a.GetView(a_strViewName));

        public SchemeObjectCollection<SchemeView> GetViews() => Run(a => a.GetViews());


        public SchemeProcedure GetProcedure(string a_strProcedureName) => Run(a => a.GetProcedure(a_strProcedureName));

        public SchemeObjectCollection<SchemeProcedure> GetProcedures() => Run(a => a.GetProcedures());


        public void Refresh() => Run(a =>
        {
            a.Refresh();
            // Refresh also goes through Run, so only the remembered collector, or the first one to
            // refresh without error, is refreshed, not every one.
            return 1;
        });

        /// <summary>
        /// Once WorkingCollector is set there is no fallback, and its failures reach the caller.
        /// Example: with A and B, if A throws and B succeeds, B is remembered and later calls skip
        /// A. Exceptions from all but the last collector are swallowed, and the last one's is
        /// rethrown with its stack intact.
        /// </summary>
        private T Run<T>(Func<ISchemeCollector, T> a_func)
        {
            if (WorkingCollector != null)
            {
                return a_func(WorkingCollector);
            }

            for (int i = 0; i < Collectors.Length; i++)
            {
                Exception e = null;
                var collector = Collectors[i];
                try
                {
                    return a_func(collector);
                }
                catch (Exception ex)
                {
                    e = ex;

                    if (i == Collectors.Length - 1) //last
                        throw;

                    continue;
                }
                finally
                {
                    // e stays null only when the try returned, so this records the collector that
                    // just succeeded.
                    if (e == null)
                        WorkingCollector = collector;
                }
            }

            throw new InvalidOperationException("CompositeSchemeCollector2 is empty");
        }
    }
}
