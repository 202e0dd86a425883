namespace Microsoft.Data.FoxClient
{
	using System.Data;
	using System.Data.Common;
	using System.Data.OleDb;

	/// <summary>
	/// A local transaction of a <see cref="FoxConnection"/>. Forwards every member to the wrapped
	/// OLE DB transaction and rethrows OleDbException as FoxException.
	/// </summary>
	public class FoxTransaction : DbTransaction
	{
		private OleDbTransaction _oleDbTransaction;
		private FoxConnection _foxConnection;

		internal FoxTransaction ( OleDbTransaction oleDbTransaction, FoxConnection foxConnection )
		{
			this._oleDbTransaction = oleDbTransaction;
			this._foxConnection = foxConnection;
		}

		internal OleDbTransaction OleDbTransaction
		{
			get { return this._oleDbTransaction; }
		}

		// properties
		protected override DbConnection DbConnection
		{
			get { return this._foxConnection; }
		}

		public override IsolationLevel IsolationLevel
		{
			get { return this._oleDbTransaction.IsolationLevel; }
		}

		// methods

		public override void Commit ()
		{
			try
			{
				this._oleDbTransaction.Commit ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		public override void Rollback ()
		{
			try
			{
				this._oleDbTransaction.Rollback ();
			}
			catch ( OleDbException oleDbException )
			{
				throw new FoxException ( oleDbException.Message, oleDbException );
			}
		}

		/// <summary>
		/// A transaction disposed before Commit is rolled back.
		/// </summary>
		protected override void Dispose ( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					this._oleDbTransaction.Dispose ();
				}
				catch ( OleDbException oleDbException )
				{
					throw new FoxException ( oleDbException.Message, oleDbException );
				}
			}
			base.Dispose ( disposing );
		}
	}
}
