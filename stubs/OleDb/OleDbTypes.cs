// Stand-in for the FoxPro OLE DB provider: its field types, as tables declare them to SQLite.
namespace System.Data.OleDb {
	using System.Text.RegularExpressions;

	internal sealed class OleDbTypes {
		/// <summary>
		/// FoxPro's field types, then SQLite's own for the results of expressions (its INTEGER is
		/// found as Integer).
		/// </summary>
		internal static readonly OleDbTypes[] All = {
			new OleDbTypes("Character", 'C', 129, "DBTYPE_STR", typeof(string)),
			new OleDbTypes("Varchar", 'V', 129, "DBTYPE_STR", typeof(string)),
			new OleDbTypes("Memo", 'M', 129, "DBTYPE_STR", typeof(string)),
			new OleDbTypes("Numeric", 'N', 131, "DBTYPE_NUMERIC", typeof(decimal)),
			new OleDbTypes("Float", 'F', 131, "DBTYPE_NUMERIC", typeof(decimal)),
			new OleDbTypes("Double", 'B', 5, "DBTYPE_R8", typeof(double)),
			new OleDbTypes("Integer", 'I', 3, "DBTYPE_I4", typeof(int)),
			new OleDbTypes("Currency", 'Y', 6, "DBTYPE_CY", typeof(decimal)),
			new OleDbTypes("Date", 'D', 133, "DBTYPE_DBDATE", typeof(DateTime)),
			new OleDbTypes("DateTime", 'T', 135, "DBTYPE_DBTIMESTAMP", typeof(DateTime)),
			new OleDbTypes("Logical", 'L', 11, "DBTYPE_BOOL", typeof(bool)),
			new OleDbTypes("Blob", 'W', 128, "DBTYPE_BYTES", typeof(byte[])),
			new OleDbTypes("General", 'G', 128, "DBTYPE_BYTES", typeof(byte[])),
			new OleDbTypes("Varbinary", 'Q', 128, "DBTYPE_BYTES", typeof(byte[])),
			new OleDbTypes("REAL", 'B', 5, "DBTYPE_R8", typeof(double)),
			new OleDbTypes("TEXT", 'C', 129, "DBTYPE_STR", typeof(string)),
			new OleDbTypes("BLOB", 'W', 128, "DBTYPE_BYTES", typeof(byte[])),
		};

		private static readonly Regex Declaration = new Regex(@"^\s*(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");

		internal readonly string Name;
		internal readonly char Letter;
		internal readonly int Code;
		internal readonly string DbTypeName;
		internal readonly Type Type;

		private OleDbTypes(string name, char letter, int code, string dbTypeName, Type type) {
			Name = name;
			Letter = letter;
			Code = code;
			DbTypeName = dbTypeName;
			Type = type;
		}

		/// <summary>
		/// The type of a declaration such as Numeric(10,2), with its width and decimals; null for a
		/// type that is not in the table.
		/// </summary>
		internal static OleDbTypes Find(string declaration, out object width, out object decimals) {
			Match match = Declaration.Match(declaration ?? "");
			width = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : DBNull.Value;
			decimals = match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : DBNull.Value;
			return Array.Find(All, type => type.Name.Equals(match.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
		}

		internal static OleDbTypes Find(string declaration) {
			return Find(declaration, out _, out _);
		}
	}
}
