// Stand-in for System.Data.OleDb: the reader of a command's rows, read from SQLite; type names are
// the OLE DB provider's DBTYPE_ names.
namespace System.Data.OleDb {
	using System.Collections;
	using Microsoft.Data.Sqlite;

	/// <summary>
	/// Wraps a SqliteDataReader and passes its members straight through. GetDataTypeName maps
	/// SQLite's type name to a DBTYPE_ name through OleDbTypes.Find, and Read and NextResult rewrap
	/// SqliteException as OleDbException. Unlike System.Data.OleDb's reader, which derives from
	/// DbDataReader, this one only implements IDisposable.
	/// </summary>
	public sealed class OleDbDataReader : IDisposable {
		private readonly SqliteDataReader _reader;

		internal OleDbDataReader(SqliteDataReader reader) {
			_reader = reader;
		}

		public int Depth { get { return _reader.Depth; } }
		public int FieldCount { get { return _reader.FieldCount; } }
		public bool HasRows { get { return _reader.HasRows; } }
		public bool IsClosed { get { return _reader.IsClosed; } }
		public int RecordsAffected { get { return _reader.RecordsAffected; } }
		public int VisibleFieldCount { get { return _reader.VisibleFieldCount; } }
		public object this[string name] { get { return _reader[name]; } }
		public object this[int ordinal] { get { return _reader[ordinal]; } }

		public void Close() { _reader.Close(); }
		public void Dispose() { _reader.Dispose(); }
		public IEnumerator GetEnumerator() { return _reader.GetEnumerator(); }
		public Type GetFieldType(int ordinal) { return _reader.GetFieldType(ordinal); }
		public string GetName(int ordinal) { return _reader.GetName(ordinal); }
		public int GetOrdinal(string name) { return _reader.GetOrdinal(name); }
		public DataTable GetSchemaTable() { return _reader.GetSchemaTable(); }
		public bool GetBoolean(int ordinal) { return _reader.GetBoolean(ordinal); }
		public byte GetByte(int ordinal) { return _reader.GetByte(ordinal); }
		public long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public char GetChar(int ordinal) { return _reader.GetChar(ordinal); }
		public long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public DateTime GetDateTime(int ordinal) { return _reader.GetDateTime(ordinal); }
		public decimal GetDecimal(int ordinal) { return _reader.GetDecimal(ordinal); }
		public double GetDouble(int ordinal) { return _reader.GetDouble(ordinal); }
		public float GetFloat(int ordinal) { return _reader.GetFloat(ordinal); }
		public Guid GetGuid(int ordinal) { return _reader.GetGuid(ordinal); }
		public short GetInt16(int ordinal) { return _reader.GetInt16(ordinal); }
		public int GetInt32(int ordinal) { return _reader.GetInt32(ordinal); }
		public long GetInt64(int ordinal) { return _reader.GetInt64(ordinal); }
		public string GetString(int ordinal) { return _reader.GetString(ordinal); }
		public object GetValue(int ordinal) { return _reader.GetValue(ordinal); }
		public int GetValues(object[] values) { return _reader.GetValues(values); }
		public bool IsDBNull(int ordinal) { return _reader.IsDBNull(ordinal); }

		/// <summary>
		/// The DBTYPE_ name of the column's declared type, or of SQLite's type of the value.
		/// </summary>
		public string GetDataTypeName(int ordinal) {
			string name = _reader.GetDataTypeName(ordinal);
			return OleDbTypes.Find(name)?.DbTypeName ?? name;
		}

		public bool Read() {
			try {
				return _reader.Read();
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}

		public bool NextResult() {
			try {
				return _reader.NextResult();
			}
			catch (SqliteException ex) {
				throw new OleDbException(ex);
			}
		}
	}
}
