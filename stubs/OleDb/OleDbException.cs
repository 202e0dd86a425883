// Stand-in for System.Data.OleDb: the error of the OLE DB provider, carrying SQLite's message.
namespace System.Data.OleDb {
	using System.Data.Common;
	using Microsoft.Data.Sqlite;

	public sealed class OleDbException : DbException {
		internal OleDbException(SqliteException sqliteException) : base(sqliteException.Message, sqliteException) {
		}
	}
}
