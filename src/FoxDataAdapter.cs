namespace Microsoft.Data.FoxClient {
	using System.Data;
	using System.Data.Common;

	/// <summary>
	/// Fills a DataSet from a Fox database and saves its changes back, raising RowUpdating and
	/// RowUpdated with the Fox event arguments.
	/// </summary>
	public sealed class FoxDataAdapter : DbDataAdapter {
		/// <summary>
		/// Occurs before a command is executed against the data source during Update.
		/// </summary>
		public event FoxRowUpdatingEventHandler RowUpdating;

		/// <summary>
		/// Occurs after a command is executed against the data source during Update.
		/// </summary>
		public event FoxRowUpdatedEventHandler RowUpdated;

		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
			return new FoxRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
			return new FoxRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			if (RowUpdating != null)
				RowUpdating(this, (FoxRowUpdatingEventArgs)value);
		}

		protected override void OnRowUpdated(RowUpdatedEventArgs value) {
			if (RowUpdated != null)
				RowUpdated(this, (FoxRowUpdatedEventArgs)value);
		}
	}
}
