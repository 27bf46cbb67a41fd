/*
 * Converts a database column type named in one SQL dialect into a type of another dialect by
 * passing it through a dialect-neutral GeneralType. A CreateConverter variant fills two tables and
 * records both dialects, which Convert then reads: the source table maps source type names to
 * neutral kinds and is chosen by the source dialect's family, and the destination table maps
 * neutral kinds to destination types and is chosen by the destination dialect's family. Convert
 * first tries a list of name-to-name pairs filled in the constructor. Next it looks up the neutral
 * kind and picks the first destination entry of that kind whose ranges hold the input's length,
 * precision and scale, then tries a looser pass, and last falls back to the destination's
 * large-text type. Each table is cleared whenever its side is rebuilt, so entries added through
 * AddDetail2GeneralMapping or AddGeneral2DetailMapping must come after the matching
 * CreateConverter call; the pair list is never cleared.
 */
using System.Collections.Generic;

namespace Vision.DataAccess.DBSchemaInfo.Domain
{
    using DialectTypes = ClientParams.DialectTypes;
    using DialectFamily = ClientParams.DialectFamily;

    /// <summary>
    /// Holds the conversion tables and the chosen source and destination dialects for one instance;
    /// before the tables are built, Convert can only answer from the pair list or return null.
    /// </summary>
    public class SqlDataTypeConverter
    {
        /// <summary>
        /// Used as the length or precision of a destination key to mean unbounded: any input value
        /// passes the &lt;= checks in Convert against it.
        /// </summary>
        private const decimal MAX = decimal.MaxValue;
        #region type sources

        /// <summary>
        /// Shared size and dialect data of a column type. A zero in Length, Precision or Scale
        /// means the value is not set; the fields are public and mutable, and Convert may hand out
        /// instances that are also stored in its tables.
        /// </summary>
        abstract public class TypeSource
        {
            /// <summary>
            /// Zero marks an unset size; HasDetails compares all three sizes against it, so a
            /// negative marker such as -2 still counts as set.
            /// </summary>
            protected static readonly decimal NOT_DEFINED = new decimal(0);
            /// <summary>
            /// Character or byte count; in destination tables MAX means unbounded and -2 means
            /// twice the input's length.
            /// </summary>
            public decimal Length;
            /// <summary>
            /// For numeric kinds; in destination keys precision and scale act as upper bounds the
            /// input must not exceed.
            /// </summary>
            public decimal Precision;
            public decimal Scale;
            /// <summary>
            /// When set on a conversion result, ConvertNarrow lowers its precision and scale by
            /// one.
            /// </summary>
            public bool IsNarrowType;
            /// <summary>
            /// Left at the enum's default unless a dialect-taking constructor is used; Convert and
            /// the pair list compare it as an int with the active dialect, and an entry applies
            /// only when its value is not above the active one.
            /// </summary>
            public DialectTypes Dialect;
            /// <summary>
            /// Set through object initializers on some source entries; GetGeneralType does not copy
            /// it into the neutral type it returns.
            /// </summary>
            public bool IsInteger;

            /// <summary>
            /// True when any of the three sizes is nonzero. Convert returns a stored destination
            /// type as-is when it has details, and otherwise builds a new one carrying the input's
            /// sizes; for example DbTypeSource("VARCHAR", 41) has details, DbTypeSource("NUMBER")
            /// does not.
            /// </summary>
            public bool HasDetails { get { return Length != NOT_DEFINED || Precision != NOT_DEFINED || Scale != NOT_DEFINED; } }

            /// <summary>
            /// Whether the type name or neutral kind contains "VAR"; each subclass decides from its
            /// own name.
            /// </summary>
            public abstract bool IsVarLength { get; }
        }

        /// <summary>
        /// A concrete type as one dialect names it, used for the input to Convert, for the stored
        /// destination types and for both sides of the pair list.
        /// </summary>
        public class DbTypeSource : TypeSource
        {
            /// <summary>
            /// Matched against the source table in upper-cased form and against the pair list
            /// ignoring case; only the name takes part in pair matching, not the sizes.
            /// </summary>
            public string TypeName;

            public override string ToString()
            {
                // Gives, for example, "VARCHAR(200, 0, 0) @" followed by the dialect name for a
                // type built with length 200.
                return TypeName + "(" + Length + ", " + Precision + ", " + Scale + ") @" + Dialect;
            }

            /// <summary>
            /// Name only; all sizes are zero, so when such an object is stored as a destination
            /// value, Convert pairs its name with the input's sizes in a new instance.
            /// </summary>
            public DbTypeSource(string a_typeName)
                : this(a_typeName, 0, 0, 0, false)
            {
            }

            /// <summary>
            /// Chains through the dialect-and-length constructor with length zero, so only the name
            /// and dialect are set.
            /// </summary>
            public DbTypeSource(DialectTypes a_dialect, string a_typeName)
                : this(a_dialect, a_typeName, 0)
            {
            }

            /// <summary>
            /// Sets only the length; a length of -2 in the destination tables tells Convert to
            /// double the input's length.
            /// </summary>
            public DbTypeSource(string a_typeName, decimal a_length)
                : this(a_typeName, a_length, 0, 0, false)
            {
            }

            /// <summary>
            /// Used by the pair list, where the dialect decides which source and destination
            /// dialects an entry applies to.
            /// </summary>
            public DbTypeSource(DialectTypes a_dialect, string a_typeName, decimal a_length)
                : this(a_typeName, a_length, 0, 0, false)
            {
                this.Dialect = a_dialect;
            }

            /// <summary>
            /// Precision and scale with no length; unlike the matching GeneralTypeSource
            /// constructor, this one leaves IsNarrowType false.
            /// </summary>
            public DbTypeSource(string a_typeName, decimal a_precision, decimal a_scale)
                : this(a_typeName, 0, a_precision, a_scale, false)
            {
            }

            public DbTypeSource(string a_typeName, decimal a_length, decimal a_precision, decimal a_scale)
                : this(a_typeName, a_length, a_precision, a_scale, false)
            {
            }

            /// <summary>
            /// The full constructor every other DbTypeSource constructor ends in; Dialect is not
            /// set here, so it stays at the enum default unless a caller sets it afterwards.
            /// </summary>
            public DbTypeSource(string a_typeName, decimal a_length, decimal a_precision, decimal a_scale, bool a_isNarrow)
            {
                this.TypeName = a_typeName;
                this.Length = a_length;
                this.Precision = a_precision;
                this.Scale = a_scale;
                this.IsNarrowType = a_isNarrow;
            }

            /// <summary>
            /// Case-insensitive search for "VAR" in the name, so VARCHAR2, NVARCHAR and CHAR
            /// VARYING all count; a null name gives a lifted null comparison and so false.
            /// </summary>
            public override bool IsVarLength => TypeName?.IndexOf("VAR", System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The dialect-neutral kinds that link source names to destination names; Convert only
        /// pairs a source with destination entries of the same kind.
        /// </summary>
        public enum GeneralType
        {
            BIT,
            NUMERIC,
            CHAR,
            VARCHAR,
            NCHAR,
            NVARCHAR,
            FLOAT,
            BINARY,
            VARBINARY,
            DATE,
            /// <summary>
            /// Unbounded text; GetMaxType returns the destination's entry of this kind when nothing
            /// else fits.
            /// </summary>
            VARCHAR_MAX,
            VARBINARY_MAX
        }

        /// <summary>
        /// A neutral kind with optional ranges. As a value in the source table it states the sizes
        /// a source name implies; as a key in the destination table it states the largest sizes its
        /// destination type accepts.
        /// </summary>
        public class GeneralTypeSource : TypeSource
        {
            /// <summary>
            /// Compared by equality with the kind of every destination key during both passes of
            /// Convert.
            /// </summary>
            public GeneralType generalType;

            public override string ToString()
            {
                // Prints only the kind, without sizes or dialect.
                return this.generalType.ToString();
            }

            /// <summary>
            /// No sizes: as a source entry the input's sizes are taken over, and as a destination
            /// key only an input whose sizes are all zero fits it on the first pass.
            /// </summary>
            public GeneralTypeSource(GeneralType a_generalType)
                : this(a_generalType, 0, 0, 0, false)
            {
            }

            /// <summary>
            /// Length only and not narrow; used for character and binary kinds and for the MAX
            /// keys.
            /// </summary>
            public GeneralTypeSource(GeneralType a_generalType, decimal a_length)
                : this(a_generalType, a_length, 0, 0, false)
            {
            }

            /// <summary>
            /// Lets a destination key apply only from a given dialect value on, as the SQL Server
            /// table does for VARCHAR(MAX).
            /// </summary>
            public GeneralTypeSource(DialectTypes a_dialect, GeneralType a_generalType, decimal a_length)
                : this(a_generalType, a_length, 0, 0, false)
            {
                this.Dialect = a_dialect;
            }

            /// <summary>
            /// Precision and scale with IsNarrowType set to true; every source entry written as
            /// (kind, p, s), such as NUMERIC(10, 0) for INT, therefore makes Convert build narrow
            /// results that ConvertNarrow later lowers.
            /// </summary>
            public GeneralTypeSource(GeneralType a_generalType, decimal a_precision, decimal a_scale)
                : this(a_generalType, 0, a_precision, a_scale, true)
            {
            }

            /// <summary>
            /// The full constructor; Dialect and IsInteger are left for the caller or an object
            /// initializer.
            /// </summary>
            public GeneralTypeSource(GeneralType a_generalType, decimal a_length, decimal a_precision, decimal a_scale, bool a_isNarrow)
            {
                this.generalType = a_generalType;
                this.Length = a_length;
                this.Precision = a_precision;
                this.Scale = a_scale;
                this.IsNarrowType = a_isNarrow;
            }

            /// <summary>
            /// True for VARCHAR, NVARCHAR, VARBINARY, VARCHAR_MAX and VARBINARY_MAX, since it
            /// searches the enum member's name.
            /// </summary>
            public override bool IsVarLength => this.generalType.ToString().IndexOf("VAR", System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

        #endregion

        #region properties & fields

        /// <summary>
        /// Set by CreateSourceMapping before its family switch, so it changes even when that call
        /// returns false; the pair list compares entries against it.
        /// </summary>
        private DialectTypes m_sourceDialect;
        /// <summary>
        /// Set the same way by CreateDestinationMapping; Convert, GetMaxType and the pair list
        /// admit only entries whose dialect value is not above it.
        /// </summary>
        private DialectTypes m_destDialect;
        /// <summary>
        /// Upper-case source type name to neutral kind and implied sizes. The constructor makes it
        /// case-insensitive, while the DetailToGeneralConverter setter swaps in a case-sensitive
        /// copy; GetGeneralType upper-cases names before looking up, so both work for upper-case
        /// keys.
        /// </summary>
        private Dictionary<string, GeneralTypeSource> m_detailToGeneral;
        /// <summary>
        /// Neutral key to destination type. GeneralTypeSource does not override Equals or
        /// GetHashCode, so keys compare by reference: Convert never looks a key up by value but
        /// scans Keys, and keys with equal content do not collide.
        /// </summary>
        private Dictionary<GeneralTypeSource, DbTypeSource> m_generalToDetail;
        /// <summary>
        /// Name-to-name pairs tried before the tables, in list order; filled by the constructor and
        /// never cleared by the table builders.
        /// </summary>
        readonly private List<KeyValuePair<DbTypeSource, DbTypeSource>> m_specificMapping;

        /// <summary>
        /// Předá návrh specifického mapování pro všechny typy
        /// </summary>
        /// <param name="a_src">Typ a délka premapovaného zdroje</param>
        /// <param name="a_dst">Typ a délka premapovaného cíle</param>
        public void AddSpecificMapping(DbTypeSource a_src, DbTypeSource a_dst)
        {
            // Appends, so a pair added later only wins where no earlier pair matches the same
            // source name for the active dialects; duplicates are kept.
            this.m_specificMapping.Add(new KeyValuePair<DbTypeSource, DbTypeSource>(a_src, a_dst));
        }
       
        public void AddDetail2GeneralMapping(string a_src, GeneralTypeSource a_dst)
        {
            // Throws on a name the table already holds, as Dictionary.Add does; entries added
            // before CreateConverter or CreateConverterWithSourceDialect are lost when the source
            // table is cleared. After the DetailToGeneralConverter setter has run, the key must be
            // upper-case to be found.
            this.m_detailToGeneral.Add(a_src, a_dst);
        }

        public void AddGeneral2DetailMapping(GeneralTypeSource a_src, DbTypeSource a_dst)
        {
            // Keys compare by reference, so no duplicate check happens here; the entry is lost on
            // the next destination rebuild, which clears the table.
            this.m_generalToDetail.Add(a_src, a_dst);
        }
        /// <summary>
        /// Replaces the source table with a copy whose keys are upper-cased, so GetGeneralType's
        /// upper-cased lookups hit. The copy uses the default case-sensitive comparer, and two
        /// incoming keys that differ only in case make Add throw.
        /// </summary>
        public Dictionary<string, GeneralTypeSource> DetailToGeneralConverter
        {
            set
            {
                var dico = new Dictionary<string, GeneralTypeSource>();
                foreach (string str in value.Keys)
                {
                    dico.Add(str.ToUpper(), value[str]);
                }
                this.m_detailToGeneral = dico;
            }
        }

        public Dictionary<GeneralTypeSource, DbTypeSource> GeneralToDetail
        {
            // Stores the caller's dictionary itself, not a copy; the next destination rebuild
            // clears and refills that same instance.
            set { this.m_generalToDetail = value; }
        }
        #endregion

        #region constructors
        public SqlDataTypeConverter()
        {
            // Only the pair list is filled here; both tables stay empty until a CreateConverter
            // variant runs.
            this.m_detailToGeneral = new Dictionary<string,GeneralTypeSource>(System.StringComparer.OrdinalIgnoreCase);
            this.m_generalToDetail = new Dictionary<GeneralTypeSource, DbTypeSource>();
            this.m_specificMapping = new List<KeyValuePair<DbTypeSource, DbTypeSource>>();

            this.CreateSpecificConvert();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Naplní převodní slovník pro jednotlivé prvky podle zadání zdrojového a cílového typu datového zdroje
        /// </summary>
        /// <param name="a_source">Zdroj převodu</param>
        /// <param name="a_dest">Cíl převodu</param>
        public bool CreateConverter(ClientParams.DataSourceTypes a_source, ClientParams.DataSourceTypes a_dest)
        {
            // Each data source kind is reduced to its default dialect through ClientParams, then
            // the dialect overload does the work.
            DialectTypes sourceDial = ClientParams.GetDefaultDialect(a_source);
            DialectTypes destDial = ClientParams.GetDefaultDialect(a_dest);
            
            return this.CreateConverter(sourceDial, destDial);
        }

        public bool CreateConverter(DialectTypes a_sourceDial, DialectTypes a_destDial)
        {
            // Source first: if it fails, the destination table is left as it was; if the source
            // succeeds and the destination fails, the source table has already been rebuilt.
            if (!this.CreateSourceMapping(a_sourceDial)) return false;
            if (!this.CreateDestinationMapping(a_destDial)) return false;

            return true;
        }

        /// <summary>
        /// Naplní převodní slovník pro jednotlivé prvky podle zadání cílového typu datového zdroje.
        /// Zdrojový typ v cílové tabulce musí být již sestaven
        /// </summary>
        /// <param name="a_destDialect">Cíl převodu</param>
        /// <returns>Návratový kód</returns>
        public bool CreateConverter(DialectTypes a_destDialect)
        {
            // Rebuilds only the destination table and dialect; the source table and dialect stay
            // as an earlier call left them.
            return this.CreateDestinationMapping(a_destDialect);
        }

        /// <summary>
        /// Naplní převodní slovník pro jednotlivé prvky zadáním zdrojového typu datového zdroje.
        /// Zdrojový typ v cílové tabulce se má sestavit až v procsesu převodu.
        /// </summary>
        public bool CreateConverterWithSourceDialect(DialectTypes a_sourceDialect)
        {
            // Rebuilds only the source side; Convert has no destination entries to use until a
            // destination has been set up.
            return CreateSourceMapping(a_sourceDialect);
        }
        
        /// <summary>
        /// Turns one concrete source type into a destination type in four stages: the pair list, a
        /// first pass needing the input to fit every range of a key, a looser second pass, and the
        /// large-text fallback. The result is either a new instance or a stored one shared with the
        /// tables, and is null when no stage matches and the destination table offers no usable
        /// VARCHAR_MAX key.
        /// </summary>
        public DbTypeSource Convert(DbTypeSource a_typeToConvert)
        {
            // Matches by name only, so the input's sizes are ignored and the stored target comes
            // back unchanged.
            DbTypeSource specific = this.CheckSpecyficList(a_typeToConvert);
            if (specific != null) return specific;

            // Gives a fresh neutral type carrying either the table's fixed sizes or the input's
            // own sizes.
            GeneralTypeSource typeToConvert = this.GetGeneralType(a_typeToConvert);
            // Unknown or null names go straight to the large-text type; on a SQL Server
            // destination that is VARCHAR(MAX) or TEXT, depending on the destination dialect.
            if (typeToConvert == null) return this.GetMaxType();

            // Projdu všechny překlady a najdu první vyhovující cíl
            foreach (GeneralTypeSource key in m_generalToDetail.Keys)
            {
                // The first key in enumeration order that passes is used; the tables add smaller
                // ranges of a kind before larger ones.
                DbTypeSource val;

                // Vyhovuje pokud je obecný typ stejný a cílový typ je v requested dialektu nebo nižším
                if (key.generalType == typeToConvert.generalType && (int)key.Dialect <= (int)this.m_destDialect && m_generalToDetail.TryGetValue(key, out val))
                {
                    // A destination length of -2 means twice the input's length, taken from the
                    // caller's type rather than the neutral copy, and it is checked before any
                    // range: SQL Server NVARCHAR with length 100 going to DB2 becomes VARCHAR with
                    // length 200, and length 5000 becomes 10000.
                    if (val.Length == -2)
                    {
                        return new DbTypeSource(val.TypeName, a_typeToConvert.Length * 2);
                    }
                    // Every size must be within the key's. SQL Server INT gives NUMERIC with
                    // precision 10 and scale 0, which fails PostgreSQL's INTEGER key of precision
                    // 9 and stops at BIGINT (18, 0); unset sizes are zero, so they pass every key
                    // in these tables.
                    if (typeToConvert.Length <= key.Length && typeToConvert.Precision <= key.Precision && typeToConvert.Scale <= key.Scale)
                    {
                        // A sized destination such as DB2's VARCHAR(41) is returned as stored; an
                        // unsized one like BIGINT is rebuilt with the neutral type's sizes and
                        // narrow flag, so the PostgreSQL example yields BIGINT with precision 10,
                        // scale 0, marked narrow.
                        return val.HasDetails ? val : new DbTypeSource(val.TypeName, typeToConvert.Length, typeToConvert.Precision, typeToConvert.Scale, typeToConvert.IsNarrowType);
                    }
                }
            }
            // Pokud se nepodaří najít vyhovující typ, najdu typ s nejmenší přípustnou přesností
            foreach (GeneralTypeSource key in m_generalToDetail.Keys)
            {
                DbTypeSource val;
                // Second pass, reached when no key of the kind held the input: it takes the first
                // key of the kind within the dialect limit that either has no ranges or meets an
                // input without sizes.
                if (key.generalType == typeToConvert.generalType && (int)key.Dialect <= (int)this.m_destDialect)
                {
                    val = m_generalToDetail[key];
                    // Same doubling rule as in the first pass, applied before anything else.
                    if (val.Length == -2)
                    {
                        return new DbTypeSource(val.TypeName, a_typeToConvert.Length * 2);
                    }
                    // A sized key cannot hold a sized input here, since the first pass would
                    // already have returned it, so it is skipped; a NUMERIC with precision 50
                    // going to SQL Server skips every NUMERIC key and ends at the large-text type.
                    if (typeToConvert.HasDetails && key.HasDetails)
                    {
                        continue;
                    }
                    // Reached with an unsized key or an unsized input: the stored type comes back
                    // as-is when it has sizes or the input has none, otherwise its name is paired
                    // with the input's sizes.
                    return val.HasDetails || !typeToConvert.HasDetails ? val : new DbTypeSource(val.TypeName, typeToConvert.Length, typeToConvert.Precision, typeToConvert.Scale, typeToConvert.IsNarrowType);
                }
            }

            // No key of the kind qualified, so the destination's large-text type is used, which
            // may be null.
            return this.GetMaxType();
        }

        /// <summary>
        /// Converts, then lowers precision and scale by one on a narrow result, leaving values of 0
        /// or 1 alone: SQL Server MONEY (19, 4) to SQL Server gives NUMERIC 19, 4, narrowed to 18,
        /// 3, and INT to PostgreSQL gives BIGINT with precision 9 and scale 0 kept.
        /// </summary>
        public DbTypeSource ConvertNarrow(DbTypeSource a_typeToConvert)
        {
            DbTypeSource target = Convert(a_typeToConvert);
            // The decrement changes the returned object itself; destination values built in this
            // class are not narrow, so only instances built inside Convert from a narrow neutral
            // type are changed.
            if (target.IsNarrowType)
            {
                if (target.Precision > 1) target.Precision--;
                if (target.Scale > 1) target.Scale--;
            }
            return target;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Records the destination dialect, then clears and refills the destination table for its
        /// family. Firebird has no destination table, so that family, like any other unhandled one,
        /// returns false with the dialect already recorded.
        /// </summary>
        private bool CreateDestinationMapping(DialectTypes a_destDialect)
        {
            this.m_destDialect = a_destDialect;
            switch (ClientParams.GetFamilyByDialect(this.m_destDialect))
            {
                case DialectFamily.SqlServer:
                    this.CreateGeneralToSqlServer();
                    break;
                case DialectFamily.Oracle:
                    this.CreateGeneralToOracle();
                    break;
                case DialectFamily.DB2:
                    this.CreateGeneralToDb2();
                    break;
                case DialectFamily.PostgreSQL:
                    this.CreateGeneralToPostgreSQL();
                    break;
                case DialectFamily.MySQL:
                    this.CreateGeneralToMySQL();
                    break;
                case DialectFamily.MsAccess:
                    this.CreateGeneralToMsAccess();
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern for the source side, with Firebird also handled; returns false for any
        /// other family after storing the dialect.
        /// </summary>
        private bool CreateSourceMapping(DialectTypes a_sourceDialect)
        {
            this.m_sourceDialect = a_sourceDialect;

            switch (ClientParams.GetFamilyByDialect(this.m_sourceDialect))
            {
                case DialectFamily.SqlServer:
                    this.CreateSqlServerToGeneral();
                    break;
                case DialectFamily.Oracle:
                    this.CreateOracleToGeneral();
                    break;
                case DialectFamily.DB2:
                    this.CreateDb2ToGeneral();
                    break;
                case DialectFamily.PostgreSQL:
                    this.CreatePostgreSQLToGeneral();
                    break;
                case DialectFamily.MySQL:
                    this.CreateMySQLToGeneral();
                    break;
                case DialectFamily.MsAccess:
                    this.CreateMsAccessToGeneral();
                    break;
                case DialectFamily.Firebird:
                    this.CreateFireBirdToGeneral();
                    break;
                default:
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// A pair applies when its source side is in the source dialect's family with a value not
        /// above the source dialect, its target side likewise for the destination, and the names
        /// match ignoring case; the first such pair in list order is returned as stored. For
        /// example the pair MsSql2000 DATETIME to Oracle8i DATE covers every source in MsSql2000's
        /// family from that value up and every destination in Oracle8i's family from its value up.
        /// </summary>
        private DbTypeSource CheckSpecyficList(DbTypeSource a_typeToConvert)
        {
            DialectFamily SrcFamily = ClientParams.GetFamilyByDialect(this.m_sourceDialect);
            DialectFamily DstFamily = ClientParams.GetFamilyByDialect(this.m_destDialect);

            foreach (KeyValuePair<DbTypeSource, DbTypeSource> kvolIter in m_specificMapping)
            {
                // Pokukud je cílová populace pro hodnotu ze slovníku @only family  
                if (ClientParams.GetFamilyByDialect(kvolIter.Key.Dialect) == SrcFamily && (int)kvolIter.Key.Dialect <= (int)this.m_sourceDialect)
                {
                    if (ClientParams.GetFamilyByDialect(kvolIter.Value.Dialect) == DstFamily && (int)kvolIter.Value.Dialect <= (int)this.m_destDialect)
                    {
                        if (string.Equals(kvolIter.Key.TypeName, a_typeToConvert.TypeName, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            return kvolIter.Value;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null or unknown name, otherwise a new instance, so callers can change
        /// it without touching the table. Fixed-size entries keep their own sizes, while unsized
        /// ones take the input's, so SQL Server VARCHAR with length 50 becomes neutral VARCHAR with
        /// length 50.
        /// </summary>
        public GeneralTypeSource GetGeneralType(DbTypeSource a_dataType)
        {
            if (a_dataType.TypeName == null || !m_detailToGeneral.ContainsKey(a_dataType.TypeName.ToUpper())) return null;

            GeneralTypeSource result = m_detailToGeneral[a_dataType.TypeName.ToUpper()];
            // jestliže výchozí typ má pouze jednu definici rozsahu, převezme rozsahy zadaného typu
            if (result.HasDetails)
                return new GeneralTypeSource(result.generalType, result.Length, result.Precision, result.Scale, result.IsNarrowType);

            // The narrow flag always comes from the table entry, never from the input.
            return new GeneralTypeSource(result.generalType, a_dataType.Length, a_dataType.Precision, a_dataType.Scale, result.IsNarrowType);
        }

        /// <summary>
        /// Picks the first VARCHAR_MAX key in enumeration order within the dialect limit. In the
        /// SQL Server table the MsSql2005 VARCHAR(MAX) key is added before the plain TEXT key,
        /// which lower destination dialects fall to. Returns null when the table has no usable key,
        /// for example before any destination has been set up.
        /// </summary>
        private DbTypeSource GetMaxType()
        {
            foreach (GeneralTypeSource key in m_generalToDetail.Keys)
            {
                if (key.generalType == GeneralType.VARCHAR_MAX && (int)key.Dialect <= (int)this.m_destDialect)
                {
                    return m_generalToDetail[key];
                }
            }
            return null;
        }

        /// <summary>
        /// DB2 names to neutral kinds; integer names carry fixed precisions 5, 10 and 19 with scale
        /// 0 and are narrow, while CHARACTER, VARCHAR and DECIMAL take the input's sizes.
        /// Multi-word names must match the whole TypeName.
        /// </summary>
        private void CreateDb2ToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("SMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0));
            this.m_detailToGeneral.Add("INTEGER", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0));
            this.m_detailToGeneral.Add("BIGINT", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0));
            this.m_detailToGeneral.Add("CHARACTER", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("TIMESTAMP", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("REAL", new GeneralTypeSource(GeneralType.FLOAT, 7, 0));
            this.m_detailToGeneral.Add("FLOAT", new GeneralTypeSource(GeneralType.FLOAT, 15, 0));
            this.m_detailToGeneral.Add("DOUBLE", new GeneralTypeSource(GeneralType.FLOAT, 15, 0));
            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("CHAR FOR BIT DATA", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("VARCHAR FOR BIT DATA", new GeneralTypeSource(GeneralType.VARBINARY));
            this.m_detailToGeneral.Add("LONG VARCHAR FOR BIT DATA", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("DATE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("LONG VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR_MAX));
        }

        /// <summary>
        /// Neutral kinds to DB2 names. The integer keys stop one digit below the source tables'
        /// precisions, so a precision-5 SMALLINT from another dialect passes over SMALLINT (4) and
        /// lands on INTEGER (9).
        /// </summary>
        private void CreateGeneralToDb2()
        {
            this.m_generalToDetail.Clear();
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BIT), new DbTypeSource("SMALLINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 4, 0), new DbTypeSource("SMALLINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 9, 0), new DbTypeSource("INTEGER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 18, 0), new DbTypeSource("BIGINT"));
            // Up to precision 31 the input's sizes are kept on DECIMAL; beyond that, up to 38, the
            // result is the sized VARCHAR of length 41, returned as stored.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 31, 31), new DbTypeSource("DECIMAL"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 38, 38), new DbTypeSource("VARCHAR", 41));
            // Fixed text up to 254 stays CHARACTER with the input's length; longer fixed text up
            // to 8000 becomes VARCHAR.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, 254), new DbTypeSource("CHARACTER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, 8000), new DbTypeSource("VARCHAR"));
            // National text becomes VARCHAR at twice the input's length through the -2 marker,
            // whatever the length.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NCHAR, 4000), new DbTypeSource("VARCHAR", -2));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NVARCHAR, 4000), new DbTypeSource("VARCHAR", -2));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, 8000), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 7, 0), new DbTypeSource("REAL"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 15, 0), new DbTypeSource("DOUBLE"));
            // Binary up to 254 keeps the fixed form; any longer binary goes to VARCHAR FOR BIT
            // DATA.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, 254), new DbTypeSource("CHAR FOR BIT DATA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, MAX), new DbTypeSource("VARCHAR FOR BIT DATA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, MAX), new DbTypeSource("VARCHAR FOR BIT DATA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.DATE), new DbTypeSource("DATE"));
            // Sized as stored, so large text always becomes VARCHAR with length 32672; this is
            // also what GetMaxType returns for DB2.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("VARCHAR", 32672));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("LONG VARCHAR FOR BIT DATA"));
        }


        /// <summary>
        /// Oracle names to neutral kinds. NUMBER, DEC, DECIMAL and NUMERIC keep the input's
        /// precision and scale, while ROWID and UROWID become CHAR of length 18 and TIMESTAMP WITH
        /// TIME ZONE VARCHAR of length 37, whatever the input says.
        /// </summary>
        private void CreateOracleToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("INT", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0));
            this.m_detailToGeneral.Add("INTEGER", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0));
            this.m_detailToGeneral.Add("SMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0));
            this.m_detailToGeneral.Add("DEC", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("NUMBER", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("NUMERIC", new GeneralTypeSource(GeneralType.NUMERIC));
            // Built with the length constructor, so this entry has length 15 and no precision,
            // unlike FLOAT and REAL below.
            this.m_detailToGeneral.Add("DOUBLE PRECISON", new GeneralTypeSource(GeneralType.FLOAT, 15));
            this.m_detailToGeneral.Add("FLOAT", new GeneralTypeSource(GeneralType.FLOAT, 15, 0));
            this.m_detailToGeneral.Add("REAL", new GeneralTypeSource(GeneralType.FLOAT, 7, 0));
            this.m_detailToGeneral.Add("CHAR", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("CHAR VARYING", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("CHARACTER", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("CHARACTER VARYING", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("NATIONAL CHAR", new GeneralTypeSource(GeneralType.NCHAR));
            this.m_detailToGeneral.Add("NATIONAL CHAR VARYING", new GeneralTypeSource(GeneralType.NVARCHAR));
            this.m_detailToGeneral.Add("NATIONAL CHARACTER", new GeneralTypeSource(GeneralType.NCHAR));
            this.m_detailToGeneral.Add("NATIONAL CHARACTER VARYING", new GeneralTypeSource(GeneralType.NVARCHAR));
            this.m_detailToGeneral.Add("NCHAR", new GeneralTypeSource(GeneralType.NCHAR));
            this.m_detailToGeneral.Add("NCHAR VARYING", new GeneralTypeSource(GeneralType.NVARCHAR));
            this.m_detailToGeneral.Add("NVARCHAR2", new GeneralTypeSource(GeneralType.NVARCHAR));
            this.m_detailToGeneral.Add("VARCHAR2", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("BFILE", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("BLOB", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("LONG RAW", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("RAW", new GeneralTypeSource(GeneralType.VARBINARY));
            this.m_detailToGeneral.Add("ROWID", new GeneralTypeSource(GeneralType.CHAR, 18));
            this.m_detailToGeneral.Add("TIMESTAMP WITH TIME ZONE", new GeneralTypeSource(GeneralType.VARCHAR, 37));
            this.m_detailToGeneral.Add("TIMESTAMP WITH LOCAL TIME ZONE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("UROWID", new GeneralTypeSource(GeneralType.CHAR, 18));
            this.m_detailToGeneral.Add("INTERVAL YEAR", new GeneralTypeSource(GeneralType.VARCHAR, 18));
            this.m_detailToGeneral.Add("DATE", new GeneralTypeSource(GeneralType.DATE));
        }

        /// <summary>
        /// Neutral kinds to Oracle names. Numbers up to precision 9 become INTEGER, and anything
        /// else up to precision 38 and scale 127 becomes NUMBER with the input's sizes, so SQL
        /// Server BIGINT (19, 0) becomes NUMBER with precision 19. Larger numbers find no key on
        /// either pass and end at CLOB.
        /// </summary>
        private void CreateGeneralToOracle()
        {
            this.m_generalToDetail.Clear();
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BIT), new DbTypeSource("INTEGER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 9, 0), new DbTypeSource("INTEGER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 38, 127), new DbTypeSource("NUMBER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 7, 0), new DbTypeSource("REAL"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 15, 0), new DbTypeSource("FLOAT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, 4000), new DbTypeSource("CHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, 4000), new DbTypeSource("VARCHAR2"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NCHAR, 2000), new DbTypeSource("NCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NVARCHAR, 2000), new DbTypeSource("NVARCHAR2"));
            // Variable binary up to 2000 stays RAW and longer becomes BLOB, while fixed binary of
            // any length is RAW.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, 2000), new DbTypeSource("RAW"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, MAX), new DbTypeSource("BLOB"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, MAX), new DbTypeSource("RAW"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.DATE), new DbTypeSource("DATE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("CLOB"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("LONG RAW"));
        }

        /// <summary>
        /// SQL Server names to neutral kinds. MONEY and SMALLMONEY fix precision 19 and 10 with
        /// scale 4, UNIQUEIDENTIFIER is CHAR of length 38, and TIMESTAMP is handled as BINARY with
        /// the input's length.
        /// </summary>
        private void CreateSqlServerToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("BIGINT", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("BINARY", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("BIT", new GeneralTypeSource(GeneralType.BIT));
            this.m_detailToGeneral.Add("CHAR", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("FLOAT", new GeneralTypeSource(GeneralType.FLOAT));
            this.m_detailToGeneral.Add("IMAGE", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("INT", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("MONEY", new GeneralTypeSource(GeneralType.NUMERIC, 19, 4));
            this.m_detailToGeneral.Add("NCHAR", new GeneralTypeSource(GeneralType.NCHAR));
            this.m_detailToGeneral.Add("NUMERIC", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("NVARCHAR", new GeneralTypeSource(GeneralType.NVARCHAR));
            this.m_detailToGeneral.Add("REAL", new GeneralTypeSource(GeneralType.FLOAT, 24, 0));
            this.m_detailToGeneral.Add("SMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("SMALLMONEY", new GeneralTypeSource(GeneralType.NUMERIC, 10, 4));
            this.m_detailToGeneral.Add("TIMESTAMP", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("TINYINT", new GeneralTypeSource(GeneralType.NUMERIC, 3, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("UNIQUEIDENTIFIER", new GeneralTypeSource(GeneralType.CHAR, 38));
            this.m_detailToGeneral.Add("VARBINARY", new GeneralTypeSource(GeneralType.VARBINARY));
            this.m_detailToGeneral.Add("VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR));

            this.m_detailToGeneral.Add("DATETIME", new GeneralTypeSource(GeneralType.DATE));
            // The key includes the parentheses, so only a TypeName written as VARBINARY(MAX), in
            // any letter case, is found here.
            this.m_detailToGeneral.Add("VARBINARY(MAX)", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("DATE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIME", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("DATETIME2", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("DATETIMEOFFSET", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("GEOMETRY", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("GEOGRAPHY", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            this.m_detailToGeneral.Add("HIERARCHYID", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
        }

        /// <summary>
        /// Neutral kinds to SQL Server names. Integers up to precision 18 land on TINYINT,
        /// SMALLINT, INT or BIGINT by the first key that holds them, so a source TINYINT (3) passes
        /// over TINYINT (2) to SMALLINT (4); larger numbers up to 38 become NUMERIC with the
        /// input's sizes.
        /// </summary>
        private void CreateGeneralToSqlServer()
        {
            this.m_generalToDetail.Clear();
            // Dialect-bound keys for the MAX kinds, added ahead of the unbound TEXT and IMAGE keys
            // of the same kinds further down; they are admitted only when the destination
            // dialect's value is at least MsSql2005's.
            this.m_generalToDetail.Add(new GeneralTypeSource(DialectTypes.MsSql2005, GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("VARCHAR(MAX)"));
            this.m_generalToDetail.Add(new GeneralTypeSource(DialectTypes.MsSql2005, GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("VARBINARY(MAX)"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BIT), new DbTypeSource("BIT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 2, 0), new DbTypeSource("TINYINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 4, 0), new DbTypeSource("SMALLINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 9, 0), new DbTypeSource("INT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 18, 0), new DbTypeSource("BIGINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 38, 38), new DbTypeSource("NUMERIC"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, 8000), new DbTypeSource("CHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NCHAR, 4000), new DbTypeSource("NCHAR"));
            // VARCHAR up to 8000 keeps the input's length; longer text goes to TEXT.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, 8000), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, MAX), new DbTypeSource("TEXT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NVARCHAR, 4000), new DbTypeSource("NVARCHAR"));
            // One key for all floats: anything up to precision 24, including an unsized FLOAT,
            // becomes FLOAT with the input's sizes.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 24, 0), new DbTypeSource("FLOAT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, 8000), new DbTypeSource("BINARY"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, MAX), new DbTypeSource("IMAGE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, 8000), new DbTypeSource("VARBINARY"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, MAX), new DbTypeSource("IMAGE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.DATE), new DbTypeSource("DATETIME"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("TEXT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("IMAGE"));
        }

        /// <summary>
        /// Name pairs that bypass the tables for specific dialect families; each side's dialect
        /// sets the lowest dialect of its family that the pair applies to.
        /// </summary>
        private void CreateSpecificConvert()
        {
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.MsSql2000, "IMAGE"), new DbTypeSource(DialectTypes.Oracle8i, "CLOB"));
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.MsSql2000, "TEXT"), new DbTypeSource(DialectTypes.Oracle9i, "LONG"));
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.MsSql2000, "DATETIME"), new DbTypeSource(DialectTypes.Oracle8i, "DATE"));
            // SMALLDATETIME has no entry in the SQL Server source table, so pairs such as this one
            // are its only route to a date type.
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.MsSql2000, "SMALLDATETIME"), new DbTypeSource(DialectTypes.Oracle8i, "DATE"));
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.Oracle8i, "DATE"), new DbTypeSource(DialectTypes.MsSql2000, "DATETIME"));
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.Oracle8i, "INTERVAL"), new DbTypeSource(DialectTypes.MsSql2000, "DATETIME"));
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.Oracle8i, "LONG RAW"), new DbTypeSource(DialectTypes.MsSql2000, "IMAGE"));
            this.AddSpecificMapping(new DbTypeSource(DialectTypes.Oracle8i, "TIMESTAMP"), new DbTypeSource(DialectTypes.MsSql2000, "DATETIME"));


            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "CLOB"), new DbTypeSource(DialectTypes.Oracle8i, "CLOB"));
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "BLOB"), new DbTypeSource(DialectTypes.Oracle8i, "BLOB"));
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "DATE"), new DbTypeSource(DialectTypes.Oracle8i, "DATE"));
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "TIME"), new DbTypeSource(DialectTypes.Oracle8i, "DATE"));
            // DB2 TIMESTAMP maps to DATETIME2 only from MsSql2005's value up; for lower
            // destination dialects of that family no pair matches, and the tables turn it into
            // DATETIME.
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "TIMESTAMP"), new DbTypeSource(DialectTypes.MsSql2005, "DATETIME2"));
            // DB2 DATE appears with several destinations; only those in the destination's family
            // count, and among them the first one listed whose dialect value is not above the
            // destination's wins, so this MsSql2000 entry is reached before the MsSql2005 and
            // MsSql2008 ones.
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "DATE"), new DbTypeSource(DialectTypes.MsSql2000, "DATE"));
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "DATE"), new DbTypeSource(DialectTypes.MsSql2005, "DATE"));

            //DB2 MSSQL2008
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "TIMESTAMP"), new DbTypeSource(DialectTypes.MsSql2008, "DATETIME2"));
            AddSpecificMapping(new DbTypeSource(DialectTypes.DB2, "DATE"), new DbTypeSource(DialectTypes.MsSql2008, "DATE"));

            // From the MsSql2000 family to DB2, DATETIME becomes TIMESTAMP here rather than the
            // DATE the tables would give.
            AddSpecificMapping(new DbTypeSource(DialectTypes.MsSql2000, "SMALLDATETIME"), new DbTypeSource(DialectTypes.DB2, "TIMESTAMP"));
            AddSpecificMapping(new DbTypeSource(DialectTypes.MsSql2000, "DATETIME"), new DbTypeSource(DialectTypes.DB2, "TIMESTAMP"));
        }

        /// <summary>
        /// PostgreSQL names to neutral kinds, including the aliases INT2, INT4, INT8, FLOAT4 and
        /// FLOAT8 and the SERIAL names as integers. TEXT is unbounded text, BYTEA unbounded binary,
        /// and BOOLEAN and BOOL are BIT while the name BIT is an unsized NUMERIC.
        /// </summary>
        private void CreatePostgreSQLToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("SMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("INT2", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0) { IsInteger = true });

            this.m_detailToGeneral.Add("INTEGER", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("INT4", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("INT", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });

            this.m_detailToGeneral.Add("BIGINT", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("INT8", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });

            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("NUMERIC", new GeneralTypeSource(GeneralType.NUMERIC));

            this.m_detailToGeneral.Add("SERIAL", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("BIGSERIAL", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });

            this.m_detailToGeneral.Add("REAL", new GeneralTypeSource(GeneralType.FLOAT, 6, 0));
            this.m_detailToGeneral.Add("FLOAT4", new GeneralTypeSource(GeneralType.FLOAT, 6, 0));
            this.m_detailToGeneral.Add("DOUBLE PRECISION", new GeneralTypeSource(GeneralType.FLOAT, 15, 0));
            this.m_detailToGeneral.Add("FLOAT8", new GeneralTypeSource(GeneralType.FLOAT, 15, 0));

            this.m_detailToGeneral.Add("MONEY", new GeneralTypeSource(GeneralType.NUMERIC, 8, 2));
            
            this.m_detailToGeneral.Add("VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("CHARACTER VARYING", new GeneralTypeSource(GeneralType.VARCHAR));

            this.m_detailToGeneral.Add("CHAR", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("CHARACTER", new GeneralTypeSource(GeneralType.CHAR));

            this.m_detailToGeneral.Add("TEXT", new GeneralTypeSource(GeneralType.VARCHAR_MAX));

            this.m_detailToGeneral.Add("BYTEA", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
           
            this.m_detailToGeneral.Add("TIMESTAMP", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIMESTAMP WITH TIME ZONE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("INTEVRAL", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("DATE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIME", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIME WITH TIME ZONE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIMETZ", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIMESTAMPTZ", new GeneralTypeSource(GeneralType.DATE));

            this.m_detailToGeneral.Add("BOOLEAN", new GeneralTypeSource(GeneralType.BIT));
            this.m_detailToGeneral.Add("BOOL", new GeneralTypeSource(GeneralType.BIT));

            this.m_detailToGeneral.Add("BIT", new GeneralTypeSource(GeneralType.NUMERIC));
        }

        /// <summary>
        /// Neutral kinds to PostgreSQL names. Character and binary keys are unbounded, so every
        /// length fits on the first pass; national text becomes CHAR or VARCHAR at twice the
        /// input's length.
        /// </summary>
        private void CreateGeneralToPostgreSQL()
        {
            this.m_generalToDetail.Clear();
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BIT), new DbTypeSource("BOOLEAN"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 4, 0), new DbTypeSource("SMALLINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 9, 0), new DbTypeSource("INTEGER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 18, 0), new DbTypeSource("BIGINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 38, 38), new DbTypeSource("NUMERIC"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, MAX), new DbTypeSource("CHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NCHAR, MAX), new DbTypeSource("CHAR", -2));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NVARCHAR, MAX), new DbTypeSource("VARCHAR", -2));
            // Floats up to precision 24 become FLOAT; a DB2 DOUBLE with precision 15 fits here
            // too.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 24, 0), new DbTypeSource("FLOAT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, MAX), new DbTypeSource("BYTEA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, MAX), new DbTypeSource("BYTEA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.DATE), new DbTypeSource("DATE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("TEXT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("BYTEA"));
        }

        /// <summary>
        /// MySQL names to neutral kinds: every BLOB size is BINARY and every TEXT size fixed CHAR,
        /// both with the input's length; TIME, SET, ENUM and JSON are VARCHAR, and the U-prefixed
        /// integer names share the precisions of the plain ones.
        /// </summary>
        private void CreateMySQLToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("BIT", new GeneralTypeSource(GeneralType.NUMERIC));

            this.m_detailToGeneral.Add("BLOB", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("TINYBLOB", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("MEDIUMBLOB", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("LONGBLOB", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("BINARY", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("VARBINARY", new GeneralTypeSource(GeneralType.VARBINARY));

            this.m_detailToGeneral.Add("DATE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("DATETIME", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIMESTAMP", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIME", new GeneralTypeSource(GeneralType.VARCHAR));

            this.m_detailToGeneral.Add("CHAR", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("NCHAR", new GeneralTypeSource(GeneralType.NCHAR));
            this.m_detailToGeneral.Add("VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("NVARCHAR", new GeneralTypeSource(GeneralType.NVARCHAR));

            this.m_detailToGeneral.Add("SET", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("ENUM", new GeneralTypeSource(GeneralType.VARCHAR));

            this.m_detailToGeneral.Add("TINYTEXT", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("TEXT", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("MEDIUMTEXT", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("LONGTEXT", new GeneralTypeSource(GeneralType.CHAR));
            this.m_detailToGeneral.Add("JSON", new GeneralTypeSource(GeneralType.VARCHAR));

            this.m_detailToGeneral.Add("DOUBLE", new GeneralTypeSource(GeneralType.FLOAT));
            this.m_detailToGeneral.Add("FLOAT", new GeneralTypeSource(GeneralType.FLOAT));
            this.m_detailToGeneral.Add("YEAR", new GeneralTypeSource(GeneralType.NUMERIC) { IsInteger = true });
            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("TINYINT", new GeneralTypeSource(GeneralType.NUMERIC, 3, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("SMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("MEDIUMINT", new GeneralTypeSource(GeneralType.NUMERIC, 8, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("INT", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("BIGINT", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });

            this.m_detailToGeneral.Add("UTINYINT", new GeneralTypeSource(GeneralType.NUMERIC, 3, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("USMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("UMEDIUMINT", new GeneralTypeSource(GeneralType.NUMERIC, 8, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("UINT", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("UBIGINT", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });
        }

        /// <summary>
        /// Neutral kinds to MySQL names. The first NUMERIC key has no sizes: on the first pass only
        /// a NUMERIC whose sizes are all zero fits it, giving BIT, and as the only unsized NUMERIC
        /// key it is also where the second pass stops for a NUMERIC that no sized key holds.
        /// </summary>
        private void CreateGeneralToMySQL()
        {
            this.m_generalToDetail.Clear();
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC), new DbTypeSource("BIT"));
            // A source TINYINT (3) fits TINYINT, a SMALLINT (5) passes on to INTEGER (9), and an
            // INT (10) to BIGINT (18).
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 3, 0), new DbTypeSource("TINYINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 4, 0), new DbTypeSource("SMALLINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 9, 0), new DbTypeSource("INTEGER"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 18, 0), new DbTypeSource("BIGINT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 38, 38), new DbTypeSource("DECIMAL"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, MAX), new DbTypeSource("CHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NCHAR, MAX), new DbTypeSource("CHAR", -2));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NVARCHAR, MAX), new DbTypeSource("VARCHAR", -2));
            // All floats up to precision 24 become DOUBLE.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 24, 0), new DbTypeSource("DOUBLE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, MAX), new DbTypeSource("BYTEA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, MAX), new DbTypeSource("BYTEA"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.DATE), new DbTypeSource("DATE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("TEXT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("BYTEA"));
        }

        /// <summary>
        /// MS Access names to neutral kinds; SINGLE and DOUBLE are unsized floats, CURRENCY is
        /// fixed at precision 19 and scale 4, and GUID is CHAR of length 38.
        /// </summary>
        private void CreateMsAccessToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("SHORT", new GeneralTypeSource(GeneralType.NUMERIC, 5, 0));
            this.m_detailToGeneral.Add("LONG", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0));
            this.m_detailToGeneral.Add("SINGLE", new GeneralTypeSource(GeneralType.FLOAT));
            this.m_detailToGeneral.Add("DOUBLE", new GeneralTypeSource(GeneralType.FLOAT));
            this.m_detailToGeneral.Add("CURRENCY", new GeneralTypeSource(GeneralType.NUMERIC, 19, 4));
            this.m_detailToGeneral.Add("DATETIME", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("BIT", new GeneralTypeSource(GeneralType.BIT));
            this.m_detailToGeneral.Add("BYTE", new GeneralTypeSource(GeneralType.NUMERIC, 3, 0));
            this.m_detailToGeneral.Add("GUID", new GeneralTypeSource(GeneralType.CHAR, 38));
            this.m_detailToGeneral.Add("BIGBINARY", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("LONGBINARY", new GeneralTypeSource(GeneralType.BINARY));
            this.m_detailToGeneral.Add("VARBINARY", new GeneralTypeSource(GeneralType.VARBINARY));
            this.m_detailToGeneral.Add("LONGTEXT", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR));
            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
   }

        /// <summary>
        /// Firebird names to neutral kinds; Firebird is only a source family here, as
        /// CreateDestinationMapping has no Firebird case.
        /// </summary>
        private void CreateFireBirdToGeneral()
        {
            this.m_detailToGeneral.Clear();
            this.m_detailToGeneral.Add("VARCHAR", new GeneralTypeSource(GeneralType.VARCHAR));
            // The names FirebirdSchemeCollector.GetDataType writes. Any other Firebird type falls
            // back to the largest text type of the destination.
            this.m_detailToGeneral.Add("BLOB", new GeneralTypeSource(GeneralType.VARBINARY_MAX));
            // Precision 3 for SMALLINT, so a SQL Server destination picks SMALLINT (4) on the
            // first pass.
            this.m_detailToGeneral.Add("SMALLINT", new GeneralTypeSource(GeneralType.NUMERIC, 3, 0));  
            this.m_detailToGeneral.Add("TIMESTAMP", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("DECIMAL", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("INT64", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0));
            this.m_detailToGeneral.Add("INTEGER", new GeneralTypeSource(GeneralType.NUMERIC, 10, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("BIGINT", new GeneralTypeSource(GeneralType.NUMERIC, 19, 0) { IsInteger = true });
            this.m_detailToGeneral.Add("NUMERIC", new GeneralTypeSource(GeneralType.NUMERIC));
            this.m_detailToGeneral.Add("FLOAT", new GeneralTypeSource(GeneralType.FLOAT, 7, 0));
            this.m_detailToGeneral.Add("DOUBLE", new GeneralTypeSource(GeneralType.FLOAT, 15, 0));
            this.m_detailToGeneral.Add("DATE", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("TIME", new GeneralTypeSource(GeneralType.DATE));
            this.m_detailToGeneral.Add("CHAR", new GeneralTypeSource(GeneralType.CHAR));
        }

        /// <summary>
        /// Neutral kinds to MS Access names. The integer keys use the source precisions themselves:
        /// SQL Server INT (10) becomes LONG, SMALLINT (5) passes BYTE (3) to land on LONG as well,
        /// and MONEY (19, 4) fits CURRENCY exactly and comes back carrying precision 19 and scale
        /// 4.
        /// </summary>
        private void CreateGeneralToMsAccess()
        {
            this.m_generalToDetail.Clear();
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BIT), new DbTypeSource("BIT"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 3, 0), new DbTypeSource("BYTE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 10, 0), new DbTypeSource("LONG"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 19, 4), new DbTypeSource("CURRENCY"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NUMERIC, 38, 38), new DbTypeSource("DECIMAL"));
            // Every text kind, fixed or national, ends as VARCHAR at any length since all these
            // keys are unbounded; binary kinds end as VARBINARY the same way.
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.CHAR, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NCHAR, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.NVARCHAR, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.FLOAT, 24, 0), new DbTypeSource("DOUBLE"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.BINARY, MAX), new DbTypeSource("VARBINARY"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY, MAX), new DbTypeSource("VARBINARY"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.DATE), new DbTypeSource("DATETIME"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARCHAR_MAX, MAX), new DbTypeSource("VARCHAR"));
            this.m_generalToDetail.Add(new GeneralTypeSource(GeneralType.VARBINARY_MAX, MAX), new DbTypeSource("VARBINARY"));
        }

        #endregion

    }
}
