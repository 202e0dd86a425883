// Stand-in for System.Data.OleDb: a parameter of a command; it binds by position, so its name is
// ignored.
namespace System.Data.OleDb {
	using System.Collections.Generic;

	public sealed class OleDbParameter {
		public DbType DbType { get; set; }
		public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public bool IsNullable { get; set; }
		public string ParameterName { get; set; } = "";
		public int Size { get; set; }
		public string SourceColumn { get; set; } = "";
		public bool SourceColumnNullMapping { get; set; }
		public DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		public object Value { get; set; }

		public void ResetDbType() {
			DbType = default(DbType);
		}
	}

	/// <summary>
	/// The parameters of a command, in the order of its ? marks.
	/// </summary>
	public sealed class OleDbParameterCollection : List<OleDbParameter> {
	}
}
