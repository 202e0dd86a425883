namespace Microsoft.Data.FoxClient {
	using System.Data.Common;

	/// <summary>
	/// Builds the connection strings of <see cref="FoxConnection"/>; the database file is kept under
	/// the key Data Source.
	/// </summary>
	public class FoxConnectionStringBuilder : DbConnectionStringBuilder {
		public FoxConnectionStringBuilder() : base() {
		}

		public FoxConnectionStringBuilder(string connectionString) : base() {
			ConnectionString = connectionString;
		}

		/// <summary>
		/// The path of the database file, "" when none is set.
		/// </summary>
		public string FileName {
			get {
				object fileName;
				return TryGetValue("Data Source", out fileName) ? (string)fileName : "";
			}
			set { this["Data Source"] = value; }
		}
	}
}
