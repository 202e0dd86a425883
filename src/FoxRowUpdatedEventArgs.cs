namespace Microsoft.Data.FoxClient {
	using System.Data;
	using System.Data.Common;

	/// <summary>
	///Provides data for the RowUpdated event of the Fox data adapter.
	/// </summary>
	public sealed class FoxRowUpdatedEventArgs : RowUpdatedEventArgs {
		/// <summary>
		///Initialize a new instance of a <see cref="FoxRowUpdatedEventArgs"/> class with the
		///parameters that is exposed through the event.
		/// </summary>
		/// <param name="row">The <see cref="System.Data.DataRow"/> that was sent through an <see cref="System.Data.Common.DbDataAdapter.Update"/>.</param>
		/// <param name="command">The <see cref="System.Data.IDbCommand"/> that was executed during Update.</param>
		/// <param name="statementType">One of the <see cref="System.Data.StatementType"/> values that specifies the type of query executed.</param>
		/// <param name="tableMapping">The <see cref="System.Data.Common.DataTableMapping"/> sent through an <see cref="System.Data.Common.DbDataAdapter.Update"/>.</param>
		public FoxRowUpdatedEventArgs(
			DataRow row, IDbCommand command, StatementType statementType,
			DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {

		}

		/// <summary>
		/// Gets the command executed when Update is called.
		/// </summary>
		/// <value> A <see cref="FoxCommand"/>.
		/// </value>
		public new FoxCommand Command  {
			// Hides the base property so handlers get a FoxCommand without a cast. The as cast
			// yields null rather than throwing when the executed command is of another type.
			get {
				return base.Command as FoxCommand;
			}
		}
	}
}
