/*
 * Property-grid attributes that treat their constructor argument as a resource key and show the
 * matching text from the assembly resources instead of the key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Vision.DataAccess.Utils
{

	#region *** Localization Description attached to all properties on property grid ***

	[AttributeUsage( AttributeTargets.All, Inherited = true, AllowMultiple = false )]
	[SuppressMessage( "Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces" )]
	[SuppressMessage( "Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "resource" )]
	[SuppressMessage( "Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "" )]
	internal sealed class ResCategoryAttribute : CategoryAttribute
		{
			public ResCategoryAttribute( string a_value ) : base( a_value ) { }

			/// <summary>
			/// CategoryAttribute calls this when the category is first read. When the lookup
			/// returns null, the base class keeps the key as the category.
			/// </summary>
			protected override string GetLocalizedString( string a_value ) 
			{
				return Vision.DataAccess.Properties.Resources.ResourceManager.GetString( a_value );
			}
		}

	[AttributeUsage( AttributeTargets.All )]
	[SuppressMessage( "Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Class is used by reflection" )]
	internal sealed class ResDescriptionAttribute : DescriptionAttribute
		{
			bool m_replaced;

			public ResDescriptionAttribute( string description ) : base( description ) { }

			public override string Description 
			{
				get 
				{
					// The lookup runs only on the first read. Afterwards DescriptionValue already
					// holds the resource text, and base.Description returns it directly.
					if ( !m_replaced ) 
					{
						m_replaced = true;
						DescriptionValue = Vision.DataAccess.Properties.Resources.ResourceManager.GetString( base.Description );
					}
					return base.Description;
				}
			} 
		}
	#endregion

}
