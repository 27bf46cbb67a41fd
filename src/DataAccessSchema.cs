namespace Vision.DataAccess
{
	/// <summary>
	/// Interfejs schematu bazy danych.
	/// </summary>
	public class DataAccessSchema : VDBSchema
	{
		/// <summary>
		/// Passes 0 to the base schema constructor.
		/// </summary>
		public DataAccessSchema() : base(0)
		{
		}

		/// <summary>
		/// Obiekt schematu bazodanowego 
		/// Do uzytku wewnetrznego.
		/// </summary>
		public DataAccessSchema DataAccessSchemaInstance
		{
			// Returns the same instance.
			get { return this; }
		}
	}
}
