// Stand-in for System.Data.OleDb: a local transaction, a SQLite transaction.
namespace System.Data.OleDb {
	using Microsoft.Data.Sqlite;

	/// <summary>
	/// Wraps a SqliteTransaction. Unlike System.Data.OleDb's, it is not a DbTransaction and has no
	/// public Connection.
	/// </summary>
	public sealed class OleDbTransaction : IDisposable {
		private readonly OleDbConnection _connection;

		internal OleDbTransaction(OleDbConnection connection, SqliteTransaction sqliteTransaction) {
			_connection = connection;
			SqliteTransaction = sqliteTransaction;
		}

		internal SqliteTransaction SqliteTransaction { get; }

		public IsolationLevel IsolationLevel {
			get { return SqliteTransaction.IsolationLevel; }
		}

		public void Commit() {
			End(SqliteTransaction.Commit);
		}

		public void Rollback() {
			End(SqliteTransaction.Rollback);
		}

		public void Dispose() {
			End(SqliteTransaction.Dispose);
		}

		// Once ended, the connection's own queries run outside the transaction.
		private void End(Action end) {
			try {
				end();
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
			if (_connection.Transaction == SqliteTransaction)
				_connection.Transaction = null;
		}
	}
}
