/*
 * Compares two database schemes and produces a plain-text report of their differences.
 * CompareTables pairs tables by name and runs CompareTableScheme on each pair, which chains the
 * primary-key, column and relation comparisons; tables present on only one side are listed
 * afterwards. Every method returns a string fragment built line by line from resource strings, and
 * the caller concatenates fragments, so the report's order follows the call order. The class holds
 * no fields, so its methods share no state and need no particular call order.
 */
using System;
using System.Text;
using System.Collections;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Compare database scheme.
	/// </summary>
	public class SchemeComparer
	{
		#region Ctors
		public SchemeComparer()
		{
		}
		#endregion

		#region Baze compare methods

		/// <summary>
		/// Compare <paramref name="a_stcSource"/> with <paramref name="a_stcCompared"/>.
		/// </summary>
		/// <param name="a_stcSource">Source collection.</param>
		/// <param name="a_stcCompared">Compare base collection.</param>
		/// <returns>String which contain not unover collections, and comparison of compare collection.</returns>
		public string CompareTables(SchemeObjectCollection<SchemeTable> a_stcSource, SchemeObjectCollection<SchemeTable> a_stcCompared)
		{
			// Collects source tables that found a partner by name; the second loop uses it to tell
			// which compared tables were matched.
			SchemeObjectCollection<SchemeTable> stcSourceTablePattern = new SchemeObjectCollection<SchemeTable>();
			// Source tables with no same-named table in the compared collection; the indexer
			// returning null is what marks a table as missing.
			SchemeObjectCollection<SchemeTable> stcSourceUnvone = new SchemeObjectCollection<SchemeTable>();
			SchemeObjectCollection<SchemeTable> stcComparedUnvone = new SchemeObjectCollection<SchemeTable>();					
			StringBuilder stbRaportReturn = new StringBuilder();			

			// Example: source {A, B} and compared {B, C} compare B in detail here, put A in the
			// source-only list, and leave C for the next loop.
			foreach(SchemeTable stSource in a_stcSource)
				if(a_stcCompared[stSource.Name]== null)
					stcSourceUnvone.Add(stSource);
				else
				{
					stcSourceTablePattern.Add(stSource);
					// Differences of matched tables go into the report first, before any one-sided
					// lists.
					stbRaportReturn.Append(CompareTableScheme( stSource, a_stcCompared[stSource.Name]) );
				}

			// A compared table counts as matched only if its name was recorded in the pattern list
			// above, so unmatched compared tables are found without a second lookup into the
			// source.
			foreach(SchemeTable stCompared in a_stcCompared)
				if( stcSourceTablePattern[stCompared.Name] == null)
					stcComparedUnvone.Add(stCompared);

			// Source-only tables are listed before compared-only tables, one line each.
			stbRaportReturn.Append( DisplayUnique(stcSourceUnvone) );
			stbRaportReturn.Append( DisplayUnique(stcComparedUnvone) );

			// An empty report after all comparisons means no difference was found, and the
			// resource text BazySaIdentyczne is returned instead of an empty string.
			if(stbRaportReturn.Length == 0) 
				stbRaportReturn.Append(Resources.BazySaIdentyczne);

			return stbRaportReturn.ToString();
		}

		/// <summary>
		///	Compare tables
		/// </summary>
		/// <param name="a_stSource">Source table.</param>
		/// <param name="a_stCompared">Compared table.</param>
		/// <returns>Raport with difference between two tables.</returns>
		public string CompareTableScheme(SchemeTable a_stSource, SchemeTable a_stCompared)
		{
			// Both tables must be given; a null on either side throws before any report text is
			// built.
			if(a_stSource == null || a_stCompared == null) 
				throw new ArgumentNullException();

			StringBuilder stbRaportReturn = new StringBuilder();

			// A name difference is reported as two lines, one per table, the same pattern every
			// property check below follows.
			if(a_stSource.Name != a_stCompared.Name)
			{
				stbRaportReturn.Append( DisplayTablePropertyReport(a_stSource, Resources.Nazwa,a_stSource.Name ) );
				stbRaportReturn.Append( DisplayTablePropertyReport(a_stCompared, Resources.Nazwa,a_stCompared.Name ) );
			}
			// Fragments are appended in a fixed order: primary-key columns, then columns, then
			// relations.
			stbRaportReturn.Append( ComparePKColumns(a_stSource, a_stCompared) );
			stbRaportReturn.Append(CompareColumns(a_stSource.Columns, a_stCompared.Columns) );
			stbRaportReturn.Append(CompareRelations(a_stSource, a_stCompared) );

			return stbRaportReturn.ToString();
		}

		/// <summary>
		/// Reports each primary-key column found in one table's key but not the other's, looking
		/// columns up by name.
		/// </summary>
		private string ComparePKColumns( SchemeTable a_stSource, SchemeTable a_stCompared)
		{
			// With no key on either side there is nothing to compare; a key on only one side makes
			// every one of its columns a one-sided entry below.
			if(a_stSource.PKConstraint == null && a_stCompared.PKConstraint == null)
				return string.Empty;

			StringBuilder stbRaportReturn = new StringBuilder();

			if(a_stSource.PKConstraint != null)
				foreach(SchemeColumn scColumn in a_stSource.PKConstraint.Columns )
					if( a_stCompared.PKConstraint == null || a_stCompared.PKConstraint.Columns[scColumn.Name ] == null )
						stbRaportReturn.Append( ComparePKColumnsReport(scColumn.Name, a_stCompared) );

			if(a_stCompared.PKConstraint != null)
				foreach(SchemeColumn scCompared in a_stCompared.PKConstraint.Columns )
					if( a_stSource.PKConstraint == null || a_stSource.PKConstraint.Columns[scCompared.Name ] == null )
						stbRaportReturn.Append( ComparePKColumnsReport(scCompared.Name, a_stSource) );

			return stbRaportReturn.ToString();
		}

		/// <summary>
		/// Pairs columns by name, like CompareTables does for tables: matched columns are compared
		/// property by property, then columns found on only one side are listed, source-only first.
		/// </summary>
		private string CompareColumns(SchemeSimpleObjectCollection<SchemeColumn> a_sccSource, SchemeSimpleObjectCollection<SchemeColumn> a_sccCompared)
		{
			SchemeSimpleObjectCollection<SchemeColumn> sccPattern = new SchemeSimpleObjectCollection<SchemeColumn>();
			SchemeSimpleObjectCollection<SchemeColumn> sccSourceUnvone = new SchemeSimpleObjectCollection<SchemeColumn>();
			SchemeSimpleObjectCollection<SchemeColumn> sccComparedUnvone = new SchemeSimpleObjectCollection<SchemeColumn>();					
			StringBuilder stbRaportReturn = new StringBuilder();			

			foreach(SchemeColumn scSource in a_sccSource)
				if(a_sccCompared[scSource.Name] == null)
					sccSourceUnvone.Add(scSource);
				else
				{
					sccPattern.Add(scSource);
					// The source column is fetched again by name from its own collection; it is
					// the same lookup key as the loop variable's name.
					stbRaportReturn.Append( CompareColumnScheme(a_sccSource[scSource.Name], a_sccCompared[scSource.Name] ) );
				}

			foreach(SchemeColumn scCompared in a_sccCompared)
				if( sccPattern[scCompared.Name] == null )
					sccComparedUnvone.Add(scCompared);

			stbRaportReturn.Append( DisplayUnique(sccSourceUnvone) );
			stbRaportReturn.Append( DisplayUnique(sccComparedUnvone) );

			return stbRaportReturn.ToString();
		}

		/// <summary>
		/// Compares seven column properties; each differing property adds two lines, the source
		/// column's value then the compared column's value. Both arguments must be non-null.
		/// </summary>
		public string CompareColumnScheme(SchemeColumn a_scSource, SchemeColumn a_scCompared)
		{
			if(a_scSource == null || a_scCompared == null) 
				throw new ArgumentNullException();

			StringBuilder stbRaportReturn = new StringBuilder();

			if(a_scSource.Name != a_scCompared.Name)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.Nazwa, a_scSource.Name) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.Nazwa,a_scCompared.Name ) );
			}
			// Default is compared and appended directly, while the properties below are turned
			// into text with ToString before reporting.
			if(a_scSource.Default != a_scCompared.Default)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.SchemeColumn_Default_DispName, a_scSource.Default) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.SchemeColumn_Default_DispName,a_scCompared.Default ) );
			}
			if(a_scSource.PrimaryKey != a_scCompared.PrimaryKey)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.SchemeColumn_PrimaryKey_DispName, a_scSource.PrimaryKey.ToString() ) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.SchemeColumn_PrimaryKey_DispName,a_scCompared.PrimaryKey.ToString()  ) );
			}
			if(a_scSource.ForeignKey != a_scCompared.ForeignKey)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.SchemeColumn_ForeignKey_DispName, a_scSource.ForeignKey.ToString() ) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.SchemeColumn_ForeignKey_DispName,a_scCompared.ForeignKey.ToString()  ) );
			}
			if(a_scSource.Nullable != a_scCompared.Nullable)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.Dozwolony_NULL, a_scSource.Nullable.ToString() ) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.Dozwolony_NULL,a_scCompared.Nullable.ToString()  ) );
			}
			if(a_scSource.DataType != a_scCompared.DataType)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.SchemeColumn_DataTypeName_DispName, a_scSource.DataType.ToString() ) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.SchemeColumn_DataTypeName_DispName,a_scCompared.DataType.ToString()  ) );
			}
			if(a_scSource.CharMaxLength != a_scCompared.CharMaxLength)
			{
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scSource, Resources.Dlugosc, a_scSource.CharMaxLength.ToString() ) );
				stbRaportReturn.Append( DisplayColumnPropertyRaport(a_scCompared, Resources.Dlugosc,a_scCompared.CharMaxLength.ToString()  ) );
			}

			return stbRaportReturn.ToString();
		}
		 
		/// <summary>
		/// Matches relations of the two tables by name, comparing matched pairs with
		/// CompareRelationScheme and listing those found on only one side.
		/// </summary>
		public string CompareRelations(SchemeTable a_srcSource, SchemeTable a_srcCompared)
		{
			StringBuilder stbRaportReturn = new StringBuilder();			
			SchemeSimpleObjectCollection<SchemeRelation> srcSourceUnvone = new SchemeSimpleObjectCollection<SchemeRelation>();
			SchemeSimpleObjectCollection<SchemeRelation> srcComparedUnvone = new SchemeSimpleObjectCollection<SchemeRelation>();
			SchemeSimpleObjectCollection<SchemeRelation> srcPattern = new SchemeSimpleObjectCollection<SchemeRelation>();

			// The loop runs over the compared table's relations, so relations missing from the
			// source go into srcSourceUnvone and, in the next loop, unmatched source relations go
			// into srcComparedUnvone.
			foreach(SchemeRelation srCompared in a_srcCompared.Relations)
			{
				// As soon as any compared relation has a primary-key table whose name differs from
				// the source table's name, the whole method returns an empty string and any text
				// gathered so far is dropped.
				if(srCompared.PKTable.Name != a_srcSource.Name) return string.Empty;

				if(a_srcSource.Relations[srCompared.Name] == null)
					srcSourceUnvone.Add(srCompared);
				else
				{
					srcPattern.Add(srCompared);
					stbRaportReturn.Append( CompareRelationScheme(a_srcSource.Relations[srCompared.Name], a_srcCompared.Relations[srCompared.Name]) );
				}
			}
			// A source relation is one-sided when its name was not recorded in srcPattern during
			// the first loop.
			foreach(SchemeRelation srSource in a_srcSource.Relations)
				if(srcPattern[srSource.Name] == null)
					srcComparedUnvone.Add(srSource);

			stbRaportReturn.Append((DisplayUnique(srcSourceUnvone)));
			stbRaportReturn.Append((DisplayUnique(srcComparedUnvone)));

			return stbRaportReturn.ToString();
		}

		/// <summary>
		/// Compares name, primary-key table, foreign-key table and, for key columns, only the first
		/// column on each side; further key columns are not looked at. Both relations must be
		/// non-null.
		/// </summary>
		public string CompareRelationScheme(SchemeRelation a_srSource, SchemeRelation a_srCompared)
		{
			if(a_srSource == null || a_srCompared == null) 
				throw new ArgumentNullException();

			StringBuilder stbRaportReturn = new StringBuilder();

			if(a_srSource.Name != a_srCompared.Name)
			{
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srSource, Resources.Nazwa, a_srSource.Name) );
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srCompared, Resources.Nazwa,a_srCompared.Name ) );
			}
			if(a_srSource.PKTable.Name != a_srCompared.PKTable.Name)	
			{
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srSource, Resources.Pierwsza_tabela, a_srSource.PKTable.Name) );
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srCompared, Resources.Pierwsza_tabela,a_srCompared.PKTable.Name ) );
			}
			if(a_srSource.PKColumns[0].Name != a_srCompared.PKColumns[0].Name)
			{
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srSource, Resources.Pierwsza_kolumna, a_srSource.PKColumns[0].Name) );
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srCompared, Resources.Pierwsza_kolumna,a_srCompared.PKColumns[0].Name ) );
			}
			if(a_srSource.FKTable.Name != a_srCompared.FKTable.Name)
			{
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srSource, Resources.Druga_tabela, a_srSource.FKTable.Name) );
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srCompared, Resources.Druga_tabela,a_srCompared.FKTable.Name ) );
			}
			if(a_srSource.FKColumns[0].Name != a_srCompared.FKColumns[0].Name)
			{
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srSource, Resources.Druga_kolumna, a_srSource.FKColumns[0].Name ) );
				stbRaportReturn.Append( DisplayRelationPropertyReport(a_srCompared, Resources.Druga_kolumna,a_srCompared.FKColumns[0].Name ) );
			}

			return stbRaportReturn.ToString();
		}
		#endregion

		#region Display methods
		/// <summary>
		/// Turns each object into one line: its ToString text, the resource text
		/// WystepujeTylkoWTejBazie and a newline. An empty collection yields an empty string.
		/// </summary>
		private string DisplayUnique(ICollection a_cbUnique)
		{
			StringBuilder stbRaport = new StringBuilder();

			foreach(object oObject in a_cbUnique)
			{
				stbRaport.Append(oObject.ToString());
				stbRaport.Append( Resources.WystepujeTylkoWTejBazie);
				stbRaport.Append(System.Environment.NewLine);
			}

			return stbRaport.ToString();
		}

		/// <summary>
		/// Builds one report line: table name, property label and value, separated by resource
		/// strings and ended with a newline.
		/// </summary>
		private string DisplayTablePropertyReport(SchemeTable a_stTable, string a_strProperty, string a_strValue)
		{
			StringBuilder stbRaport = new StringBuilder();
			stbRaport.Append( a_stTable.Name );
			stbRaport.Append( Resources.Wlasciwosc );
			stbRaport.Append( a_strProperty );
			stbRaport.Append( Resources.Wartosc );
			stbRaport.Append( a_strValue );
			stbRaport.Append( System.Environment.NewLine );
			return stbRaport.ToString();
		}

		/// <summary>
		/// The table is written with ToString rather than Name, unlike DisplayTablePropertyReport.
		/// </summary>
		private string ComparePKColumnsReport(string a_strColumnName, SchemeTable a_odbstCompared)
		{
			StringBuilder stbRaport = new StringBuilder();
			stbRaport.Append( a_odbstCompared.ToString() );
			stbRaport.Append( Resources.Kolumna );
			stbRaport.Append( a_strColumnName ); 
			stbRaport.Append( Resources.WystepujeTylkoWTymKluczu );
			stbRaport.Append( System.Environment.NewLine );
			return stbRaport.ToString();
		}

		/// <summary>
		/// The column object itself is appended, so its ToString text identifies it in the line.
		/// </summary>
		private string DisplayColumnPropertyRaport(SchemeColumn a_odbscView, string a_strProperty, string a_strValue)
		{
			StringBuilder stbRaport = new StringBuilder();
			stbRaport.Append(a_odbscView);
			stbRaport.Append( Resources.Wlasciwosc );
			stbRaport.Append( a_strProperty );
			stbRaport.Append( Resources.Wartosc );
			stbRaport.Append( a_strValue );
			stbRaport.Append(System.Environment.NewLine);
			return stbRaport.ToString();
		}

		private string DisplayRelationPropertyReport(SchemeRelation a_odbsrView, string a_strProperty, string a_strValue)
		{
			StringBuilder stbRaport = new StringBuilder();
			stbRaport.Append(a_odbsrView);
			stbRaport.Append( Resources.Wlasciwosc );
			stbRaport.Append( a_strProperty );
			stbRaport.Append( Resources.Wartosc );
			stbRaport.Append( a_strValue );
			stbRaport.Append(System.Environment.NewLine);
			return stbRaport.ToString();
		}
		#endregion
	}
}
