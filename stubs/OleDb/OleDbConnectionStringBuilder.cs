// Stand-in for System.Data.OleDb: the OLE DB connection string, with its provider and data source.
namespace System.Data.OleDb {
	using System.Data.Common;

	public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder {
		public string Provider {
			get { return TryGetValue("Provider", out object value) ? (string)value : ""; }
			set { this["Provider"] = value; }
		}

		public string DataSource {
			get { return TryGetValue("Data Source", out object value) ? (string)value : ""; }
			set { this["Data Source"] = value; }
		}
	}
}
