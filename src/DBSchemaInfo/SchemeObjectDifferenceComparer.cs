/*
 * Compares two database schemes into structured difference objects rather than text. Procedures,
 * views and tables are paired by a key chosen by GetUniqueName, while columns, relations,
 * constraints and indexes are paired by Name, except relation key columns, which are paired by
 * position. Each difference object holds the source and compared item, either of which is null
 * when the item exists on only one side, plus nested difference collections for its children.
 * Matched pairs are recorded even when the two items are alike, so the results list every object,
 * not only changed ones.
 */
using Vision.DataAccess.DBSchemaInfo.Assimilation;

namespace Vision.DataAccess.DBSchemaInfo
{
	public class SchemeObjectDifferenceComparer
	{
		/// <summary>
		/// Read on every GetUniqueName call, so it must be set before a comparison starts; it is
		/// false unless set.
		/// </summary>
		private bool m_bIgnoreSchemaDiffs;
		public bool IgnoreSchemaDiffs
		{
			get { return m_bIgnoreSchemaDiffs; }
			set { m_bIgnoreSchemaDiffs = value; }
		}

		public SchemeObjectDifferenceComparer()
		{
		}

		public SchemeObjectDifferenceComparer( bool a_bIgnoreSchemaDiffs )
		{
			m_bIgnoreSchemaDiffs = a_bIgnoreSchemaDiffs;
		}

		#region Procedures comparing methods
		/// <summary>
		/// Every source procedure yields one entry, paired with the compared procedure under the
		/// same key or with null; the second loop then adds compared procedures whose key the
		/// source lacks, paired with null.
		/// </summary>
		public SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference> CompareProcedures( SchemeObjectCollection<SchemeProcedure> a_spcSource, SchemeObjectCollection<SchemeProcedure> a_spcCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeProcedureDifference>();

			foreach( SchemeProcedure sourceProcedure in a_spcSource )
				result.Add( CompareProcedure( sourceProcedure, a_spcCompared[GetUniqueName( sourceProcedure )] ) );
			
			// Only keys absent from the source are added here, so a procedure present on both
			// sides appears once in the result.
			foreach( SchemeProcedure comparedProcedure in a_spcCompared )
				if(a_spcSource[GetUniqueName( comparedProcedure )] == null)
					result.Add(CompareProcedure(null, comparedProcedure));

			return result;
		}

		/// <summary>
		/// Procedures carry no nested comparison; the difference holds just the two procedures.
		/// </summary>
		public SchemeProcedureDifference CompareProcedure( SchemeProcedure a_spSource, SchemeProcedure a_spCompared )
		{
			return new SchemeProcedureDifference
			{
				SourceProcedure = a_spSource,
                ComparedProcedure = a_spCompared
			};
		}
		#endregion

		#region Views comparing methods
		public SchemeSimpleObjectDifferenceCollection<SchemeViewDifference> CompareViews( SchemeObjectCollection<SchemeView> a_svcSource, SchemeObjectCollection<SchemeView> a_svcCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeViewDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeViewDifference>();

			foreach( SchemeView sourceView in a_svcSource )
				result.Add( CompareView( sourceView, a_svcCompared[GetUniqueName( sourceView )] ) );

			foreach( SchemeView comparedView in a_svcCompared )
				if(a_svcSource[GetUniqueName( comparedView )] == null)
					result.Add(CompareView(null, comparedView));

			return result;
		}

		/// <summary>
		/// When one side is null, an empty column collection stands in for it, so every column of
		/// the existing view becomes a one-sided column difference.
		/// </summary>
		public SchemeViewDifference CompareView( SchemeView a_svSource, SchemeView a_svCompared )
		{
			return new SchemeViewDifference
			{
				SourceView = a_svSource,
				ComparedView = a_svCompared,
				ColumnDifferences = CompareColumns( a_svSource == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_svSource.Columns,
					a_svCompared == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_svCompared.Columns )
			};
		}
		#endregion

		#region Tables comparing methods
		/// <summary>
		/// Same pairing scheme as CompareProcedures: one entry per source table, then one per
		/// compared table whose key the source lacks.
		/// </summary>
		public SchemeSimpleObjectDifferenceCollection<SchemeTableDifference> CompareTables( SchemeObjectCollection<SchemeTable> a_stcSource, SchemeObjectCollection<SchemeTable> a_stcCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeTableDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeTableDifference>();

			foreach( SchemeTable sourceTable in a_stcSource )
				result.Add( CompareTable( sourceTable, a_stcCompared[GetUniqueName( sourceTable )] ) );

			foreach( SchemeTable comparedTable in a_stcCompared )
				if(a_stcSource[GetUniqueName( comparedTable )] == null)
					result.Add(CompareTable(null, comparedTable));

			return result;
		}

		public SchemeTableDifference CompareTable( SchemeTable a_stSource, SchemeTable a_stCompared )
		{			
			// Four nested comparisons run for columns, relations, constraints and indexes; a null
			// table is replaced by empty collections so each still runs and lists the other side's
			// children as one-sided.
			return new SchemeTableDifference
			{
				SourceTable = a_stSource,
				ComparedTable = a_stCompared,
				ColumnDifferences = CompareColumns( a_stSource == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_stSource.Columns,
					a_stCompared == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_stCompared.Columns ),
				RelationDifferences = CompareRelations( a_stSource == null ? new SchemeSimpleObjectCollection<SchemeRelation>() : a_stSource.Relations,
					a_stCompared == null ? new SchemeSimpleObjectCollection<SchemeRelation>() : a_stCompared.Relations ),
				ConstraintDifferences = CompareConstraints( a_stSource == null ? new SchemeConstraintCollection() : a_stSource.Constraints,
					a_stCompared == null ? new SchemeConstraintCollection() : a_stCompared.Constraints ),
				IndexDifferences = CompareIndexes( a_stSource == null ? new SchemeSimpleObjectCollection<SchemeIndex>() : a_stSource.Indexes,
					a_stCompared == null ? new SchemeSimpleObjectCollection<SchemeIndex>() : a_stCompared.Indexes )
			};
		}
		#endregion

		#region Columns comparing methods
		/// <summary>
		/// Pairs by Name: each source column yields an entry with its same-named partner or null,
		/// then compared columns without a source match are added with a null source.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> CompareColumns( SchemeSimpleObjectCollection<SchemeColumn> a_sccSource, SchemeSimpleObjectCollection<SchemeColumn> a_sccCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference>();

			foreach( SchemeColumn sourceColumn in a_sccSource )
				result.Add( CompareColumn( sourceColumn, a_sccCompared[sourceColumn.Name] ) );

			foreach( SchemeColumn comparedColumn in a_sccCompared )
				if( a_sccSource[comparedColumn.Name] == null )
					result.Add( CompareColumn( null, comparedColumn ) );

			return result;
		}

		private SchemeColumnDifference CompareColumn( SchemeColumn a_scSource, SchemeColumn a_scCompared )
		{
			return new SchemeColumnDifference
			{
				SourceColumn = a_scSource,
				ComparedColumn = a_scCompared
			};
		}
		#endregion

		#region Relations comparing methods
		/// <summary>
		/// Pairs relations by Name in the same two passes as CompareColumns.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference> CompareRelations( SchemeSimpleObjectCollection<SchemeRelation> a_srcSource, SchemeSimpleObjectCollection<SchemeRelation> a_srcCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference>();

			foreach( SchemeRelation sourceRelation in a_srcSource )
				result.Add( CompareRelation( sourceRelation, a_srcCompared[sourceRelation.Name] ) );

			foreach( SchemeRelation comparedRelation in a_srcCompared )
				if( a_srcSource[comparedRelation.Name] == null )
					result.Add( CompareRelation( null, comparedRelation ) );

			return result;
		}

		/// <summary>
		/// Primary-key and foreign-key columns of a relation are compared by position through
		/// CompareRelationColumns, not by name.
		/// </summary>
		private SchemeRelationDifference CompareRelation( SchemeRelation a_srSource, SchemeRelation a_srCompared )
		{
			return new SchemeRelationDifference
			{
				SourceRelation = a_srSource,
				ComparedRelation = a_srCompared,
				PKColumnsDifferences = CompareRelationColumns( a_srSource == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_srSource.PKColumns,
					a_srCompared == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_srCompared.PKColumns ),
				FKColumnsDifferences = CompareRelationColumns( a_srSource == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_srSource.FKColumns,
					a_srCompared == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_srCompared.FKColumns )
			};
		}

		/// <summary>
		/// Pairs columns by index. Example: source [X, Y] and compared [X] give (X, X) and (Y,
		/// null); source [X] and compared [X, Z] give (X, X) and (null, Z).
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> CompareRelationColumns( SchemeSimpleObjectCollection<SchemeColumn> a_sccSource, SchemeSimpleObjectCollection<SchemeColumn> a_sccCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeColumnDifference>();

			for( int index = 0 ; index < a_sccSource.Count ; index++ )
			{
				SchemeColumn sourceColumn = a_sccSource[index];
				// Indexes past the end of the compared list pair the source column with null
				// instead of reading out of range.
				result.Add( CompareColumn( sourceColumn, a_sccCompared.Count <= index ? null : a_sccCompared[index] ) );
			}

			for( int index = 0 ; index < a_sccCompared.Count ; index++ )
			{
				SchemeColumn comparedColumn = a_sccCompared[index];
				// A compared column is added as one-sided only where the source has no column at
				// that position; positions both sides fill were already paired in the first loop.
				if( a_sccSource.Count <= index || a_sccSource[index] == null )
					result.Add( CompareColumn( null, comparedColumn ) );
			}

			return result;
		}
		#endregion

		#region Constraints comparing methods
		/// <summary>
		/// Pairs constraints by Name in two passes, like the column comparison, and each pair also
		/// compares the constraints' columns by name.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeConstraintDifference> CompareConstraints( SchemeConstraintCollection a_sccSource, SchemeConstraintCollection a_sccCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeConstraintDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeConstraintDifference>();

			foreach( SchemeConstraint sourceConstraint in a_sccSource )
				result.Add( CompareConstraint( sourceConstraint, a_sccCompared[sourceConstraint.Name] ) );

			foreach( SchemeConstraint comparedConstraint in a_sccCompared )
				if( a_sccSource[comparedConstraint.Name] == null )
					result.Add( CompareConstraint( null, comparedConstraint ) );

			return result;
		}

		private SchemeConstraintDifference CompareConstraint( SchemeConstraint a_scSource, SchemeConstraint a_scCompared )
		{
			return new SchemeConstraintDifference
			{
				SourceConstraint = a_scSource,
				ComparedConstraint = a_scCompared,
				ColumnDifferences = CompareColumns( a_scSource == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_scSource.Columns,
					a_scCompared == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_scCompared.Columns )
			};
		}
		#endregion

		#region Indexes comparing methods
		/// <summary>
		/// Pairs indexes by Name in two passes, each pair also comparing the index columns by name.
		/// </summary>
		private SchemeSimpleObjectDifferenceCollection<SchemeIndexDifference> CompareIndexes( SchemeSimpleObjectCollection<SchemeIndex> a_sicSource, SchemeSimpleObjectCollection<SchemeIndex> a_sicCompared )
		{
			SchemeSimpleObjectDifferenceCollection<SchemeIndexDifference> result = new SchemeSimpleObjectDifferenceCollection<SchemeIndexDifference>();

			foreach( SchemeIndex sourceIndex in a_sicSource )
				result.Add( CompareIndex( sourceIndex, a_sicCompared[sourceIndex.Name] ) );

			foreach( SchemeIndex comparedIndex in a_sicCompared )
				if( a_sicSource[comparedIndex.Name] == null )
					result.Add( CompareIndex( null, comparedIndex ) );

			return result;
		}

		private SchemeIndexDifference CompareIndex( SchemeIndex a_siSource, SchemeIndex a_siCompared )
		{
			return new SchemeIndexDifference
			{
				SourceIndex = a_siSource,
				ComparedIndex = a_siCompared,
				ColumnDifferences = CompareColumns( a_siSource == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_siSource.Columns,
					a_siCompared == null ? new SchemeSimpleObjectCollection<SchemeColumn>() : a_siCompared.Columns )
			};
		}
		#endregion

		/// <summary>
		/// With IgnoreSchemaDiffs set the plain Name is used as the key, so procedures, views or
		/// tables of the same name but a different UniqueName are paired; otherwise UniqueName is
		/// used.
		/// </summary>
		private string GetUniqueName(SchemeObject a_soObject)
		{
			return m_bIgnoreSchemaDiffs ? a_soObject.Name : a_soObject.UniqueName;
		}
	}
}
