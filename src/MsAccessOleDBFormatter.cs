using System;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa konwertujaca zapytania SQL do postaci MS OLE DB Jet 4.0.
    /// </summary>
    public class MsAccessOleDBFormatter : SqlFormatterANSI
    {
        /// <summary>
        /// Konstruktor klasy.
        /// </summary>
        /// <param name="a_DBClassFactory">
        /// fabryka obiektow bazodanowych
        /// </param>
        public MsAccessOleDBFormatter(DBClassFactory a_DBClassFactory) 
            : base(a_DBClassFactory)
        {
        }

        /// <summary>
        /// Formatuje wartość wstawiając do zapytania SQL tekstową reprezentację obiektu.
        /// </summary>
        /// <param name="a_oValue">Wartość do sformatowania</param>
        /// <returns>Tekstowa wersja obiektu</returns>
        /// 
        public override string FormatValue(object a_oValue)
        {
            // DateTime values are written as literal text wrapped in CDate, with a fixed
            // year-month-day 24-hour pattern so the result does not depend on the current culture;
            // every other type goes to the ANSI base formatter.
            if (a_oValue is DateTime)
            {
                DateTime dt = (DateTime)a_oValue;
                // Example: 2024-03-05 14:07:09 becomes CDate('2024-03-05 14:07:09'); milliseconds
                // are dropped.
                return string.Format("CDate('{0}')", dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
                return base.FormatValue(a_oValue);
        }
    }
}
