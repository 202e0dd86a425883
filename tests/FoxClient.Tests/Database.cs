namespace Microsoft.Data.FoxClient.Tests {
	using System;
	using System.IO;

	/// <summary>
	/// New database files for the tests, in the temporary folder.
	/// </summary>
	internal static class Database {
		internal static string NewFile(string extension = ".dbc") {
			return Path.Combine(Path.GetTempPath(), "fox-" + Guid.NewGuid().ToString("N") + extension);
		}

		/// <summary>
		/// Opens a connection on a new database and runs the statements that make its tables.
		/// </summary>
		internal static FoxConnection Open(string statements) {
			FoxConnection connection = new FoxConnection("Data Source=" + NewFile());
			connection.Open();
			FoxCommand command = connection.CreateCommand();
			command.CommandText = statements;
			command.ExecuteNonQuery();
			return connection;
		}
	}
}
