// Stand-in for System.Data.OleDb: a command of the FoxPro OLE DB provider, run by SQLite.
namespace System.Data.OleDb {
	using System.Text;
	using Microsoft.Data.Sqlite;

	public sealed class OleDbCommand : IDisposable {
		public string CommandText { get; set; } = "";
		public int CommandTimeout { get; set; } = 30;
		public CommandType CommandType { get; set; } = CommandType.Text;
		public bool DesignTimeVisible { get; set; } = true;
		public UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
		public OleDbConnection Connection { get; set; }
		public OleDbTransaction Transaction { get; set; }
		public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

		// SQLite prepares each statement as it runs it, and a running statement has nothing to cancel.
		public void Prepare() {
		}

		public void Cancel() {
		}

		public int ExecuteNonQuery() {
			using (SqliteCommand command = CreateSqliteCommand()) {
				try {
					return command.ExecuteNonQuery();
				}
				catch (SqliteException ex) {
					throw new OleDbException(ex);
				}
			}
		}

		public object ExecuteScalar() {
			using (SqliteCommand command = CreateSqliteCommand()) {
				try {
					return command.ExecuteScalar();
				}
				catch (SqliteException ex) {
					throw new OleDbException(ex);
				}
			}
		}

		public OleDbDataReader ExecuteReader() {
			return ExecuteReader(CommandBehavior.Default);
		}

		public OleDbDataReader ExecuteReader(CommandBehavior behavior) {
			try {
				return new OleDbDataReader(CreateSqliteCommand().ExecuteReader(behavior));
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}

		public void Dispose() {
		}

		private SqliteCommand CreateSqliteCommand() {
			SqliteCommand command = Connection.SqliteConnection.CreateCommand();
			command.CommandText = Translate(CommandText);
			command.CommandTimeout = CommandTimeout;
			command.Transaction = Transaction?.SqliteTransaction;
			for (int i = 0; i < Parameters.Count; i++)
				command.Parameters.AddWithValue("?" + (i + 1), Parameters[i].Value);
			return command;
		}

		/// <summary>
		/// Numbers the ? marks outside quoted text (?1, ?2, ...), as SQLite binds a plain ? by name
		/// only. A text that starts with = is a FoxPro expression: it becomes a SELECT of that
		/// expression, and its strings in double quotes become SQL strings.
		/// </summary>
		private static string Translate(string text) {
			bool expression = text.StartsWith("=");
			StringBuilder sql = new StringBuilder(expression ? "SELECT " : "");
			int marks = 0;
			for (int i = expression ? 1 : 0; i < text.Length; i++) {
				char c = text[i];
				int end = c == '[' ? text.IndexOf(']', i + 1) : "'\"`".IndexOf(c) >= 0 ? text.IndexOf(c, i + 1) : -1;
				// A doubled quote inside quoted text is the quote itself.
				while (c != '[' && end > 0 && end + 1 < text.Length && text[end + 1] == c)
					end = text.IndexOf(c, end + 2);
				if (c == '?')
					sql.Append('?').Append(++marks);
				else if (end < 0)
					sql.Append(c);
				else {
					string quoted = text.Substring(i, end - i + 1);
					if (expression && c == '"')
						quoted = "'" + quoted.Substring(1, quoted.Length - 2).Replace("'", "''") + "'";
					sql.Append(quoted);
					i = end;
				}
			}
			return sql.ToString();
		}
	}
}
