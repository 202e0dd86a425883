namespace Microsoft.Data.FoxClient {
	using System.Data;
	using System.Data.Common;

	/// <summary>
	///Provides data for the RowUpdating event of the Fox data adapter.
	/// </summary>
	public sealed class FoxRowUpdatingEventArgs : RowUpdatingEventArgs {
		/// <summary>
		///Initialize a new instance of a <see cref="FoxRowUpdatingEventArgs"/> class with the
		///parameters that is exposed through the event.
		/// </summary>
		/// <param name="row">The <see cref="System.Data.DataRow"/> to send through an <see cref="System.Data.Common.DbDataAdapter.Update"/>.</param>
		/// <param name="command">The <see cref="System.Data.IDbCommand"/> to execute during Update.</param>
		/// <param name="statementType">One of the <see cref="System.Data.StatementType"/> values that specifies the type of query executed.</param>
		/// <param name="tableMapping">The <see cref="System.Data.Common.DataTableMapping"/> sent through an <see cref="System.Data.Common.DbDataAdapter.Update"/>.</param>
		public FoxRowUpdatingEventArgs(
			DataRow row, IDbCommand command, StatementType statementType,
			DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {

		}

		/// <summary>
		/// Gets the command to execute when Update is called.
		/// </summary>
		/// <value> A <see cref="FoxCommand"/>.
		/// </value>
		public new FoxCommand Command  {
			get {
				return base.Command as FoxCommand;
			}
		}
	}
}
