namespace Microsoft.Data.FoxClient {
	using System.Data.Common;

	/// <summary>
	/// Represents a set of methods for creating instances of the Fox
	/// managed provider's implementation of the data source classes.
	/// </summary>
	public class FoxClientFactory : DbProviderFactory {
		/// <summary>
		/// The singleton instance of this provider factory.
		/// </summary>
		public static readonly FoxClientFactory Instance = new FoxClientFactory();

		/// <summary>
		/// Creates a specified instance of the factory's DbCommand object.
		/// </summary>
		/// <returns>A new instance of the provider's class that implements the DbCommand class.</returns>
		public override DbCommand CreateCommand() {
			// Each Create method returns a new object that the caller owns; only the static
			// Instance is shared.
			return new FoxCommand();
		}
	
		/// <summary>
		/// Creates a specified instance of the factory's DbCommandBuilder object.
		/// </summary>
		/// <returns>A new instance of the provider's class that implements the DbCommandBuilder class.</returns>
		public override DbCommandBuilder CreateCommandBuilder() {
			// The builder quotes names with backticks and writes positional ? placeholders.
			return new FoxCommandBuilder();
		}

		/// <summary>
		/// Creates a specified instance of the factory's DbConnection object.
		/// </summary>
		/// <returns>A new instance of the provider's class that implements the DbConnection class.</returns>
		public override DbConnection CreateConnection() {
			return new FoxConnection();
		}
		
		/// <summary>
		/// Creates a specified instance of the factory's DbConnectionStringBuilder object.
		/// </summary>
		/// <returns>A new instance of the provider's class that implements the DbConnectionStringBuilder class.</returns>
		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			return new FoxConnectionStringBuilder();
		}
	
		/// <summary>
		/// Creates a specified instance of the factory's DbDataAdapter object.
		/// </summary>
		/// <returns>A new instance of the provider's class that implements the DbDataAdapter class.</returns>
		public override DbDataAdapter CreateDataAdapter() {
			// FoxCommandBuilder casts its adapter to FoxDataAdapter to hook RowUpdating, so
			// adapters used with it have to come from here or be of this type.
			return new FoxDataAdapter();
		}

		/// <summary>
		/// Creates a specified instance of the factory's DbParameter object.
		/// </summary>
		/// <returns>A new instance of the provider's class that implements the DbParameter class.</returns>
		public override DbParameter CreateParameter() {
			return new FoxParameter();
		}
	}
}
