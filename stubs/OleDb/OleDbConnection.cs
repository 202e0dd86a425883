// Stand-in for System.Data.OleDb's connection and the FoxPro OLE DB provider (VFPOLEDB): the
// database is the SQLite file named by Data Source, and the provider's schema rowsets and DBGETPROP
// are read from SQLite's catalog.
namespace System.Data.OleDb {
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using Microsoft.Data.Sqlite;

	/// <summary>
	/// Unlike System.Data.OleDb's OleDbConnection, this stub does not derive from DbConnection, so
	/// it cannot stand where a DbConnection is expected.
	/// </summary>
	public sealed class OleDbConnection : IDisposable {
		private string _connectionString;

		public OleDbConnection(string connectionString) {
			ConnectionString = connectionString;
		}

		internal SqliteConnection SqliteConnection { get; private set; }

		/// <summary>
		/// The open transaction, in which the provider's own queries run.
		/// </summary>
		internal SqliteTransaction Transaction { get; set; }

		public string ConnectionString {
			get { return _connectionString; }
			// Setting this on an open connection swaps in a new, closed SQLite connection in this
			// stub. System.Data.OleDb instead throws InvalidOperationException unless the
			// connection is closed.
			set {
				_connectionString = value;
				OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder { ConnectionString = value };
				SqliteConnection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = builder.DataSource }.ToString());
				SqliteConnection.CreateFunction<string, string, string, object>("DBGETPROP", DbGetProp);
			}
		}

		public int ConnectionTimeout { get { return SqliteConnection.ConnectionTimeout; } }
		/// <summary>
		/// Gives the SQLite library version even while closed. System.Data.OleDb gives the
		/// provider's version and throws InvalidOperationException on a closed connection.
		/// </summary>
		public string ServerVersion { get { return SqliteConnection.ServerVersion; } }
		public ConnectionState State { get { return SqliteConnection.State; } }

		public void Open() {
			try {
				SqliteConnection.Open();
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}

		public void Close() {
			SqliteConnection.Close();
			Transaction = null;
		}

		public void Dispose() {
			Close();
		}

		public OleDbCommand CreateCommand() {
			return new OleDbCommand { Connection = this };
		}

		public OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) {
			try {
				Transaction = SqliteConnection.BeginTransaction(isolationLevel);
				return new OleDbTransaction(this, Transaction);
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}

		public DataTable GetSchema(string collectionName) {
			return GetSchema(collectionName, null);
		}

		/// <summary>
		/// The provider's schema rowsets. A null restriction matches all, others match without
		/// regard to case; catalogs and schemas are null.
		/// </summary>
		public DataTable GetSchema(string collectionName, string[] restrictionValues) {
			try {
				switch (collectionName.ToLowerInvariant()) {
					case "tables":
						// The Tables rowset in this stub lacks the TABLE_GUID, DESCRIPTION and
						// TABLE_PROPID columns that the OLE DB TABLES rowset has.
						return Rowset("TABLE_CATALOG TABLE_SCHEMA TABLE_NAME TABLE_TYPE DATE_CREATED DATE_MODIFIED", "TABLE_CATALOG TABLE_SCHEMA TABLE_NAME TABLE_TYPE", restrictionValues, Query(
							"SELECT NULL, NULL, name, CASE WHEN type = 'view' THEN 'VIEW' WHEN name LIKE 'sqlite^_%' ESCAPE '^' OR name = 'dbc_procedures' THEN 'SYSTEM TABLE' ELSE 'TABLE' END, NULL, NULL FROM sqlite_master WHERE type IN ('table', 'view') ORDER BY name"));
					case "views":
						return Rowset("TABLE_CATALOG TABLE_SCHEMA TABLE_NAME", "TABLE_CATALOG TABLE_SCHEMA TABLE_NAME", restrictionValues, Query(
							"SELECT NULL, NULL, name FROM sqlite_master WHERE type = 'view' ORDER BY name"));
					case "columns":
						List<object[]> columns = Query("SELECT NULL, NULL, m.name, c.name, c.cid + 1, c.type, NULL, NULL, NULL FROM sqlite_master m, pragma_table_info(m.name) c WHERE m.type IN ('table', 'view') ORDER BY m.name, c.cid");
						foreach (object[] column in columns) {
							OleDbTypes type = OleDbTypes.Find((string)column[5], out object width, out object decimals);
							column[5] = type == null ? DBNull.Value : type.Code;
							if (type != null && (type.Letter == 'C' || type.Letter == 'V'))
								column[6] = width;
							if (type != null && (type.Letter == 'N' || type.Letter == 'F')) {
								column[7] = width;
								column[8] = decimals;
							}
						}
						return Rowset("TABLE_CATALOG TABLE_SCHEMA TABLE_NAME COLUMN_NAME ORDINAL_POSITION DATA_TYPE CHARACTER_MAXIMUM_LENGTH NUMERIC_PRECISION NUMERIC_SCALE", "TABLE_CATALOG TABLE_SCHEMA TABLE_NAME COLUMN_NAME", restrictionValues, columns);
					case "indexes":
						return Rowset("TABLE_CATALOG TABLE_SCHEMA TABLE_NAME INDEX_CATALOG INDEX_SCHEMA INDEX_NAME PRIMARY_KEY UNIQUE ORDINAL_POSITION COLUMN_NAME", "TABLE_CATALOG TABLE_SCHEMA INDEX_NAME TYPE TABLE_NAME", restrictionValues, Query(
							"SELECT NULL, NULL, m.name, NULL, NULL, i.name, i.origin = 'pk', i.\"unique\", c.seqno + 1, c.name FROM sqlite_master m, pragma_index_list(m.name) i, pragma_index_info(i.name) c WHERE m.type = 'table' ORDER BY m.name, i.name, c.seqno"));
					case "procedures":
						return Rowset("PROCEDURE_CATALOG PROCEDURE_SCHEMA PROCEDURE_NAME PROCEDURE_TYPE PROCEDURE_DEFINITION", "PROCEDURE_CATALOG PROCEDURE_SCHEMA PROCEDURE_NAME PROCEDURE_TYPE", restrictionValues,
							Query("SELECT name FROM sqlite_master WHERE name = 'dbc_procedures'").Count == 0 ? new List<object[]>() : Query("SELECT NULL, NULL, name, NULL, code FROM dbc_procedures ORDER BY name"));
					case "datasourceinformation":
						// This stub gives three columns, while System.Data.OleDb's
						// DataSourceInformation table has many more, such as
						// CompositeIdentifierSeparatorPattern.
						return Rowset("DataSourceProductName DataSourceProductVersion ParameterMarkerFormat", "", null,
							new List<object[]> { new object[] { "SQLite", SqliteConnection.ServerVersion, "?" } });
					case "reservedwords":
						return SqliteConnection.GetSchema("ReservedWords");
					case "datatypes":
						return Rowset("TypeName ProviderDbType DataType", "", null,
							new List<OleDbTypes>(OleDbTypes.All).ConvertAll(type => new object[] { type.Name, type.Code, type.Type.FullName }));
					default:
						throw new ArgumentException(collectionName);
				}
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}

		public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions) {
			try {
				// Only Primary_Keys and Foreign_Keys are answered in this stub, and other GUIDs
				// throw ArgumentException. System.Data.OleDb passes on any schema the provider
				// supports, such as OleDbSchemaGuid.Tables.
				if (schema == OleDbSchemaGuid.Primary_Keys)
					return Rowset("TABLE_CATALOG TABLE_SCHEMA TABLE_NAME COLUMN_NAME ORDINAL PK_NAME", "TABLE_CATALOG TABLE_SCHEMA TABLE_NAME", restrictions, Query(
						"SELECT NULL, NULL, m.name, c.name, c.pk, (SELECT i.name FROM pragma_index_list(m.name) i WHERE i.origin = 'pk') FROM sqlite_master m, pragma_table_info(m.name) c WHERE m.type = 'table' AND c.pk > 0 ORDER BY m.name, c.pk"));
				if (schema == OleDbSchemaGuid.Foreign_Keys)
					return Rowset("PK_TABLE_CATALOG PK_TABLE_SCHEMA PK_TABLE_NAME PK_COLUMN_NAME FK_TABLE_CATALOG FK_TABLE_SCHEMA FK_TABLE_NAME FK_COLUMN_NAME ORDINAL UPDATE_RULE DELETE_RULE", "PK_TABLE_CATALOG PK_TABLE_SCHEMA PK_TABLE_NAME FK_TABLE_CATALOG FK_TABLE_SCHEMA FK_TABLE_NAME", restrictions, Query(
						"SELECT NULL, NULL, f.\"table\", f.\"to\", NULL, NULL, m.name, f.\"from\", f.seq + 1, f.on_update, f.on_delete FROM sqlite_master m, pragma_foreign_key_list(m.name) f WHERE m.type = 'table' ORDER BY m.name, f.id, f.seq"));
				throw new ArgumentException(schema.ToString());
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}

		/// <summary>
		/// DBGETPROP(name, type, property) of the database container: a field's DataType (in
		/// FoxPro's notation, such as N(10,2)) and DefaultValue, a table's PrimaryKey and a view's
		/// SQL; SQLite keeps no other property, so they are null.
		/// </summary>
		private object DbGetProp(string name, string type, string property) {
			string[] names = name.Split('.');
			List<object[]> rows;
			switch ((type + "." + property).ToUpperInvariant()) {
				case "FIELD.DATATYPE":
					rows = Query("SELECT type FROM pragma_table_info($0) WHERE name = $1 COLLATE NOCASE", names[0], names[names.Length - 1]);
					if (rows.Count == 0)
						return null;
					OleDbTypes fieldType = OleDbTypes.Find((string)rows[0][0], out object width, out object decimals);
					if (fieldType == null)
						return rows[0][0];
					return fieldType.Letter + (width is int ? "(" + width + (decimals is int ? "," + decimals : "") + ")" : "");
				case "FIELD.DEFAULTVALUE":
					rows = Query("SELECT dflt_value FROM pragma_table_info($0) WHERE name = $1 COLLATE NOCASE", names[0], names[names.Length - 1]);
					break;
				case "TABLE.PRIMARYKEY":
					rows = Query("SELECT name FROM pragma_table_info($0) WHERE pk = 1", name);
					break;
				case "VIEW.SQL":
					rows = Query("SELECT sql FROM sqlite_master WHERE type = 'view' AND name = $0 COLLATE NOCASE", name);
					if (rows.Count == 1)
						rows[0][0] = Regex.Replace((string)rows[0][0], @"^\s*CREATE\s+VIEW\s+.*?\s+AS\s+", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
					break;
				default:
					return null;
			}
			return rows.Count == 0 || rows[0][0] == DBNull.Value ? null : rows[0][0];
		}

		/// <summary>
		/// Runs the provider's own query, in the open transaction, and returns its rows.
		/// </summary>
		private List<object[]> Query(string sql, params object[] values) {
			using (SqliteCommand command = SqliteConnection.CreateCommand()) {
				command.CommandText = sql;
				command.Transaction = Transaction;
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("$" + i, values[i]);
				List<object[]> rows = new List<object[]>();
				using (SqliteDataReader reader = command.ExecuteReader()) {
					while (reader.Read()) {
						object[] row = new object[reader.FieldCount];
						reader.GetValues(row);
						rows.Add(row);
					}
				}
				return rows;
			}
		}

		/// <summary>
		/// A rowset of the given columns holding the rows that match the restrictions, which
		/// apply in order to the restricted columns.
		/// </summary>
		private static DataTable Rowset(string columns, string restrictedColumns, object[] restrictions, List<object[]> rows) {
			DataTable rowset = new DataTable();
			foreach (string column in columns.Split(' '))
				rowset.Columns.Add(column, column == "PRIMARY_KEY" || column == "UNIQUE" ? typeof(bool) : Regex.IsMatch(column, "ORDINAL|DATA_TYPE|LENGTH|PRECISION|SCALE|ProviderDbType") ? typeof(int) : column.StartsWith("DATE_") ? typeof(DateTime) : typeof(string));
			string[] restricted = restrictedColumns.Split(' ');
			foreach (object[] row in rows) {
				bool matches = true;
				for (int i = 0; restrictions != null && i < restrictions.Length && i < restricted.Length; i++) {
					int ordinal = rowset.Columns.IndexOf(restricted[i]);
					if (restrictions[i] != null && (ordinal < 0 || !string.Equals(restrictions[i].ToString(), row[ordinal] as string, StringComparison.OrdinalIgnoreCase)))
						matches = false;
				}
				if (matches)
					rowset.Rows.Add(row);
			}
			return rowset;
		}
	}
}
