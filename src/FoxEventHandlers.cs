namespace Microsoft.Data.FoxClient {
	/// <summary>
	/// Represents the method that handles the RowUpdated event of the Fox data adapter.
	/// </summary>
	public delegate void FoxRowUpdatedEventHandler( object sender, FoxRowUpdatedEventArgs e );

	/// <summary>
	/// Represents the method that handles the RowUpdating event of the Fox data adapter.
	/// </summary>
	public delegate void FoxRowUpdatingEventHandler( object sender, FoxRowUpdatingEventArgs e );
}
