// Opens the database file named on the command line, makes a table, inserts rows with positional
// parameters and reads them back.
using System;
using System.Data.Common;
using Microsoft.Data.FoxClient;

// Makes the animal table if it is missing, runs one INSERT twice with the same two parameters
// given new values, then prints the column names with their type names and each row in name order.
// It exits with 1 unless it is given exactly one argument.
if (args.Length != 1) {
	Console.Error.WriteLine("usage: Example <database file>");
	return 1;
}

using (FoxConnection connection = new FoxConnection("Data Source=" + args[0])) {
	connection.Open();
	FoxCommand command = connection.CreateCommand();
	command.CommandText = "CREATE TABLE IF NOT EXISTS animal (name Character(20), legs Integer)";
	command.ExecuteNonQuery();

	command.CommandText = "INSERT INTO animal (name, legs) VALUES (?, ?)";
	DbParameter name = command.CreateParameter(), legs = command.CreateParameter();
	// name is added first because parameters bind by position, so it fills the first ? and legs
	// fills the second.
	command.Parameters.Add(name);
	command.Parameters.Add(legs);
	foreach ((string animal, int count) in new[] { ("fox", 4), ("heron", 2) }) {
		name.Value = animal;
		legs.Value = count;
		command.ExecuteNonQuery();
	}

	command.CommandText = "SELECT name, legs FROM animal ORDER BY name";
	command.Parameters.Clear();
	using (DbDataReader reader = command.ExecuteReader()) {
		Console.WriteLine(reader.GetName(0) + " (" + reader.GetDataTypeName(0) + "), " + reader.GetName(1) + " (" + reader.GetDataTypeName(1) + ")");
		while (reader.Read())
			Console.WriteLine(reader.GetString(0) + ", " + reader.GetInt32(1));
	}
}
return 0;
