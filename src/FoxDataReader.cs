/*
 * Wraps an OleDbDataReader so that callers of the Fox provider read rows through a DbDataReader of
 * its own. Each member forwards to the single wrapped reader held in _oleDbDataReader. Any
 * OleDbException raised by that call is rethrown as a FoxException with the same message and the
 * original as inner exception. Only GetDataTypeName alters a result, passing the OleDb type name
 * through FoxUtilities before returning it. The usual reader order applies: Read or NextResult
 * moves the wrapped cursor, and the typed getters then read the current row of the current result.
 */
namespace Microsoft.Data.FoxClient
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data.OleDb;
	using System.Collections;

	public class FoxDataReader : DbDataReader
	{
		/// <summary>
		/// The wrapped reader owns the cursor and result state, and this class keeps no state of
		/// its own, so position, closed status and field count are read from it on each call.
		/// </summary>
		private OleDbDataReader _oleDbDataReader;

		/// <summary>
		/// Internal, so instances come only from inside the assembly, as FoxCommand.ExecuteReader
		/// supplies one to FoxCommandBuilder.GetSchemaTable. The reader passed in must be non-null,
		/// because every member dereferences it without a check.
		/// </summary>
		internal FoxDataReader ( OleDbDataReader oleDbDataReader )
		{
			this._oleDbDataReader = oleDbDataReader;
		}


		// properties
		public override int Depth
		{
			get
			{
				try
				{
					return this._oleDbDataReader.Depth;
				}
				catch ( OleDbException oleDbException )
				{
					// Only OleDbException is translated; exceptions of any other type from the
					// wrapped reader reach the caller unchanged. The same catch pattern repeats in
					// the members below, except GetEnumerator.
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		public override int FieldCount
		{
			get
			{
				try
				{
					return this._oleDbDataReader.FieldCount;
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		public override bool HasRows
		{
			get
			{
				try
				{
					return this._oleDbDataReader.HasRows;
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		public override bool IsClosed
		{
			get
			{
				try
				{
					return this._oleDbDataReader.IsClosed;
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		public override int RecordsAffected
		{
			get
			{
				try
				{
					return this._oleDbDataReader.RecordsAffected;
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		public override int VisibleFieldCount
		{
			get
			{
				try
				{
					return this._oleDbDataReader.VisibleFieldCount;
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		/// <summary>
		/// Name lookup is done entirely by the wrapped reader, and any exception it raises for an
		/// unmatched name is translated here only if it is an OleDbException.
		/// </summary>
		public override object this[ string name ]
		{
			get
			{
				try
				{
					return this._oleDbDataReader[ name ];
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		public override object this[ int ordinal ]
		{
			get
			{
				try
				{
					return this._oleDbDataReader[ ordinal ];
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
		}

		// methods

		public override void Close()
		{
			try
			{
				// Closing the wrapped reader is what releases its cursor. DbDataReader.Dispose
				// calls Close, so the using block in FoxCommandBuilder.GetSchemaTable ends up
				// here.
				this._oleDbDataReader.Close ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override string GetDataTypeName ( int ordinal )
		{
			try
			{
				// The OleDb type name is mapped through FoxUtilities before it is returned, which
				// makes this the one member whose value can differ from what the wrapped reader
				// reports.
				return FoxUtilities.ConvertDbTypeNameToFoxTypeName ( this._oleDbDataReader.GetDataTypeName( ordinal ) );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override IEnumerator GetEnumerator ()
		{
			// There is no try block here, so errors raised while enumerating come from OleDb
			// without being wrapped in FoxException. The enumerator belongs to the wrapped reader,
			// so it yields values read from the OleDb reader rather than through this wrapper.
			return this._oleDbDataReader.GetEnumerator ();
		}

		public override Type GetFieldType ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetFieldType ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override string GetName ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetName ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override int GetOrdinal ( string name )
		{
			try
			{
				return this._oleDbDataReader.GetOrdinal ( name );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override DataTable GetSchemaTable ()
		{
			try
			{
				// The schema table is returned straight from OleDb. Unlike GetDataTypeName, its
				// type information is not passed through FoxUtilities, so the type names in it may
				// differ from those GetDataTypeName returns.
				return this._oleDbDataReader.GetSchemaTable ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override bool GetBoolean ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetBoolean ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override byte GetByte ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetByte ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override long GetBytes ( int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length )
		{
			try
			{
				// Forwarded unchanged, so the ADO.NET convention holds: a null buffer returns the
				// field's total length, and dataOffset lets a large value be read in chunks.
				return this._oleDbDataReader.GetBytes ( ordinal, dataOffset, buffer, bufferOffset, length );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override char GetChar ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetChar ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}


		public override long GetChars ( int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length )
		{
			try
			{
				// Follows the same chunked contract as GetBytes, counted in characters rather than
				// bytes.
				return this._oleDbDataReader.GetChars ( ordinal, dataOffset, buffer, bufferOffset, length );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override DateTime GetDateTime ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetDateTime ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override decimal GetDecimal ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetDecimal ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override double GetDouble ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetDouble ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override float GetFloat ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetFloat ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override Guid GetGuid ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetGuid ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override short GetInt16 ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetInt16 ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override int GetInt32 ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetInt32 ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override long GetInt64 ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetInt64 ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override string GetString ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetString ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override object GetValue ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.GetValue ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override int GetValues ( object[] values )
		{
			try
			{
				// Fills values from the current row and returns how many were copied, which is the
				// smaller of values.Length and the field count.
				return this._oleDbDataReader.GetValues ( values );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override bool IsDBNull ( int ordinal )
		{
			try
			{
				return this._oleDbDataReader.IsDBNull ( ordinal );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override bool NextResult ()
		{
			try
			{
				// Moves to the next result set of a batch. After this call, FieldCount and the
				// getters describe the new result, and Read must be called again before its first
				// row can be read.
				return this._oleDbDataReader.NextResult ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override bool Read ()
		{
			try
			{
				// Must return true before any getter or indexer reads the current row. A return of
				// false means the current result has no more rows.
				return this._oleDbDataReader.Read ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}
	}
}
