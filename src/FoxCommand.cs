/*
 * Lets callers build a command from Fox objects while the OLE DB command underneath holds the
 * matching OLE DB objects. Setting Connection or Transaction stores the Fox object here and hands
 * its OLE DB counterpart, or null, to the wrapped command. Parameters stay in the Fox collection
 * until an execute call. Then BindParameters copies them across in order just before the OLE DB
 * command runs. Readers come back wrapped in FoxDataReader.
 */
namespace Microsoft.Data.FoxClient
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data.OleDb;

	/// <summary>
	/// Runs SQL with positional ? parameters against a Fox database. Forwards every member to the
	/// wrapped OLE DB command, hands it the OLE DB objects of its Fox connection, transaction and
	/// parameters, and rethrows OleDbException as FoxException, as FoxDataReader does.
	/// </summary>
	public class FoxCommand : DbCommand
	{
		/// <summary>
		/// Owned by this command: Dispose disposes it.
		/// </summary>
		private OleDbCommand _oleDbCommand;
		private FoxConnection _foxConnection;
		private FoxTransaction _foxTransaction;
		/// <summary>
		/// Kept apart from the OLE DB command's own collection, which only BindParameters fills.
		/// </summary>
		private FoxParameterCollection _foxParameters = new FoxParameterCollection ();

		/// <summary>
		/// Starts with a new OLE DB command and no connection, so Connection must be set before an
		/// execute call.
		/// </summary>
		public FoxCommand () : this ( new OleDbCommand (), null )
		{
		}

		/// <summary>
		/// Wraps an OLE DB command of the connection's own OLE DB connection.
		/// </summary>
		internal FoxCommand ( OleDbCommand oleDbCommand, FoxConnection foxConnection )
		{
			this._oleDbCommand = oleDbCommand;
			this._foxConnection = foxConnection;
		}

		// properties
		public override string CommandText
		{
			get { return this._oleDbCommand.CommandText; }
			set { this._oleDbCommand.CommandText = value; }
		}

		public override int CommandTimeout
		{
			get { return this._oleDbCommand.CommandTimeout; }
			set { this._oleDbCommand.CommandTimeout = value; }
		}

		public override CommandType CommandType
		{
			get { return this._oleDbCommand.CommandType; }
			set { this._oleDbCommand.CommandType = value; }
		}

		public override bool DesignTimeVisible
		{
			get { return this._oleDbCommand.DesignTimeVisible; }
			set { this._oleDbCommand.DesignTimeVisible = value; }
		}

		public override UpdateRowSource UpdatedRowSource
		{
			get { return this._oleDbCommand.UpdatedRowSource; }
			set { this._oleDbCommand.UpdatedRowSource = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return this._foxConnection; }
			set
			{
				// A connection of another provider fails the cast with InvalidCastException. A
				// null passes the cast and clears both sides.
				this._foxConnection = (FoxConnection) value;
				this._oleDbCommand.Connection = this._foxConnection == null ? null : this._foxConnection.OleDbConnection;
			}
		}

		protected override DbTransaction DbTransaction
		{
			get { return this._foxTransaction; }
			set
			{
				this._foxTransaction = (FoxTransaction) value;
				this._oleDbCommand.Transaction = this._foxTransaction == null ? null : this._foxTransaction.OleDbTransaction;
			}
		}

		protected override DbParameterCollection DbParameterCollection
		{
			// Always the same collection, so the parameters added through Parameters are the ones
			// BindParameters reads.
			get { return this._foxParameters; }
		}

		// methods

		public override void Cancel ()
		{
			try
			{
				this._oleDbCommand.Cancel ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override void Prepare ()
		{
			try
			{
				this._oleDbCommand.Prepare ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		protected override DbParameter CreateDbParameter ()
		{
			return new FoxParameter ();
		}

		public override int ExecuteNonQuery ()
		{
			// Binding on every call picks up parameters added, removed or reordered since the last
			// execute.
			BindParameters ();
			try
			{
				return this._oleDbCommand.ExecuteNonQuery ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override object ExecuteScalar ()
		{
			BindParameters ();
			try
			{
				return this._oleDbCommand.ExecuteScalar ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		/// <summary>
		/// Hides the base method to return FoxDataReader. DbCommand.ExecuteReader() reaches it
		/// through ExecuteDbDataReader, so the example's call with no behavior lands here with
		/// CommandBehavior.Default.
		/// </summary>
		public new FoxDataReader ExecuteReader ( CommandBehavior behavior )
		{
			BindParameters ();
			try
			{
				return new FoxDataReader ( this._oleDbCommand.ExecuteReader ( behavior ) );
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		protected override DbDataReader ExecuteDbDataReader ( CommandBehavior behavior )
		{
			return ExecuteReader ( behavior );
		}

		protected override void Dispose ( bool disposing )
		{
			if ( disposing )
			{
				// The OLE DB command is disposed only when this is called from Dispose, not from a
				// finalizer.
				this._oleDbCommand.Dispose ();
			}
			base.Dispose ( disposing );
		}

		/// <summary>
		/// Hands the OLE DB parameters to the OLE DB command in the order of the collection, which
		/// is the order of the ? marks.
		/// </summary>
		private void BindParameters ()
		{
			// Cleared first so repeated executes don't pile up copies: after two executes with two
			// parameters, the OLE DB collection holds two, not four.
			this._oleDbCommand.Parameters.Clear ();
			foreach ( FoxParameter foxParameter in this._foxParameters )
			{
				this._oleDbCommand.Parameters.Add ( foxParameter.OleDbParameter );
			}
		}
	}
}
