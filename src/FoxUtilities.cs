namespace Microsoft.Data.FoxClient
{
	/// <summary>
	/// Converts the OLE DB provider's type names and codes and FoxPro's type letters to the names of
	/// <see cref="FoxType"/> members. A type it does not know is returned as it is given.
	/// </summary>
	internal static class FoxUtilities
	{
		/// <summary>
		/// DBTYPE_STR gives Character, DBTYPE_I4 gives Integer, and so on. Types that several Fox
		/// types share give the first of them.
		/// </summary>
		internal static string ConvertDbTypeNameToFoxTypeName ( string dbTypeName )
		{
			switch ( dbTypeName )
			{
				case "DBTYPE_STR": return nameof ( FoxType.Character );
				case "DBTYPE_NUMERIC": return nameof ( FoxType.Numeric );
				case "DBTYPE_I4": return nameof ( FoxType.Integer );
				case "DBTYPE_CY": return nameof ( FoxType.Currency );
				case "DBTYPE_DBDATE": return nameof ( FoxType.Date );
				case "DBTYPE_DBTIMESTAMP": return nameof ( FoxType.DateTime );
				case "DBTYPE_BOOL": return nameof ( FoxType.Logical );
				case "DBTYPE_R8": return nameof ( FoxType.Double );
				case "DBTYPE_BYTES": return nameof ( FoxType.General );
				default: return dbTypeName;
			}
		}

		/// <summary>
		/// The OLE DB type code, such as "129", as the schema rowsets give it.
		/// </summary>
		internal static string ConvertOleDbCodeTypeToFoxType ( string oleDbCode )
		{
			switch ( oleDbCode )
			{
				case "129": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_STR" );
				case "131": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_NUMERIC" );
				case "3": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_I4" );
				case "6": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_CY" );
				case "133": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_DBDATE" );
				case "135": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_DBTIMESTAMP" );
				case "11": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_BOOL" );
				case "5": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_R8" );
				case "128": return ConvertDbTypeNameToFoxTypeName ( "DBTYPE_BYTES" );
				default: return oleDbCode;
			}
		}

		/// <summary>
		/// FoxPro's type letter, as DBGETPROP gives a field's DataType: C Character, N Numeric, and
		/// so on.
		/// </summary>
		internal static string GetFoxTypeNameFromFoxTypeAbbreviation ( char abbreviation )
		{
			switch ( abbreviation )
			{
				case 'C': return nameof ( FoxType.Character );
				case 'Y': return nameof ( FoxType.Currency );
				case 'D': return nameof ( FoxType.Date );
				case 'T': return nameof ( FoxType.DateTime );
				case 'B': return nameof ( FoxType.Double );
				case 'F': return nameof ( FoxType.Float );
				case 'G': return nameof ( FoxType.General );
				case 'I': return nameof ( FoxType.Integer );
				case 'L': return nameof ( FoxType.Logical );
				case 'M': return nameof ( FoxType.Memo );
				case 'N': return nameof ( FoxType.Numeric );
				case 'Q': return nameof ( FoxType.Varbinary );
				case 'V': return nameof ( FoxType.Varchar );
				case 'W': return nameof ( FoxType.Blob );
				default: return abbreviation.ToString ();
			}
		}
	}
}
