/*
 * Checks the provider's core objects against new database files: the factory, the connection and
 * its database switching, positional ? parameters, readers and errors, and transactions. Failures
 * are expected to surface as FoxException.
 */
namespace Microsoft.Data.FoxClient.Tests {
	using System;
	using System.Data;
	using System.Data.Common;
	using System.IO;
	using Xunit;

	public class ProviderTests {
		[Fact]
		public void FactoryMakesObjectsThatRunQueriesTogether() {
			// The objects are used only through the DbProviderFactory base types, so the test
			// shows that they work together without Fox-specific code.
			DbProviderFactory factory = FoxClientFactory.Instance;
			DbConnectionStringBuilder builder = factory.CreateConnectionStringBuilder();
			builder["Data Source"] = Database.NewFile();
			using (DbConnection connection = factory.CreateConnection()) {
				connection.ConnectionString = builder.ConnectionString;
				connection.Open();
				DbCommand command = factory.CreateCommand();
				command.Connection = connection;
				command.CommandText = "CREATE TABLE t (name Character(10))";
				command.ExecuteNonQuery();
				// The ? is a positional mark, so the parameter binds by its place in Parameters
				// and needs no name.
				command.CommandText = "INSERT INTO t VALUES (?)";
				DbParameter parameter = factory.CreateParameter();
				parameter.Value = "fox";
				command.Parameters.Add(parameter);
				Assert.Equal(1, command.ExecuteNonQuery());
				command.CommandText = "SELECT name FROM t";
				// The SELECT has no ? mark, so the earlier parameter is removed.
				command.Parameters.Clear();
				Assert.Equal("fox", command.ExecuteScalar());
			}
		}

		[Fact]
		public void ConnectionOpensClosesAndChangesDatabase() {
			string file = Database.NewFile(), other = Database.NewFile();
			FoxConnection connection = new FoxConnection("Data Source=" + file);
			connection.Open();
			Assert.Equal(ConnectionState.Open, connection.State);
			Assert.Equal(file, connection.Database);
			Assert.Equal(file, connection.DataSource);
			// The connection string cannot be changed while the connection is open.
			Assert.Throws<FoxException>(() => connection.ConnectionString = "Data Source=" + other);

			// ChangeDatabase switches files while the connection stays open. FileName and Database
			// then both name the new file.
			connection.ChangeDatabase(other);
			Assert.Equal(ConnectionState.Open, connection.State);
			Assert.Equal(other, connection.FileName);
			Assert.Equal(other, connection.Database);
			connection.Close();
			Assert.Equal(ConnectionState.Closed, connection.State);
			// On a closed connection, ChangeDatabase throws.
			Assert.Throws<FoxException>(() => connection.ChangeDatabase(file));

			// A closed connection takes a new string. The test expects Database to be empty for a
			// source that is not a .dbc file.
			connection.ConnectionString = "Data Source=" + Path.ChangeExtension(file, ".dat");
			Assert.Equal("", connection.Database);
			// NewFile("") only makes a path, so the folder is never created and Open fails.
			FoxConnection missing = new FoxConnection("Data Source=" + Path.Combine(Database.NewFile(""), "a.dbc"));
			Assert.Throws<FoxException>(() => missing.Open());
		}

		[Fact]
		public void CommandRunsSqlWithPositionalParameters() {
			using (FoxConnection connection = Database.Open("CREATE TABLE t (id Integer, name Character(20), note Varchar(30))")) {
				FoxCommand command = connection.CreateCommand();
				// The ? inside the quoted 'why?' is literal text, so the two parameters bind to
				// the two marks outside quotes.
				command.CommandText = "INSERT INTO t (id, name, note) VALUES (?, ?, 'why?')";
				DbParameter id = command.CreateParameter(), name = command.CreateParameter();
				command.Parameters.Add(id);
				command.Parameters.Add(name);
				// Values are set after Add and changed again before the second run. The test
				// relies on the values being read at execution.
				id.Value = 1;
				name.Value = "a ? b";
				Assert.Equal(1, command.ExecuteNonQuery());
				id.Value = 2;
				name.Value = "c";
				command.ExecuteNonQuery();

				command.CommandText = "SELECT COUNT(*) FROM t WHERE id > ?";
				// Removing name leaves id alone for the single mark. COUNT comes back as a long,
				// here 2L.
				command.Parameters.RemoveAt(1);
				id.Value = 0;
				Assert.Equal(2L, command.ExecuteScalar());

				command.CommandText = "SELECT name, note, id FROM t WHERE note = 'why?' AND id = ? AND name = ?";
				// Adding name back puts it second, matching the order of the marks: id, then name.
				command.Parameters.Add(name);
				id.Value = 1;
				name.Value = "a ? b";
				using (DbDataReader reader = command.ExecuteReader()) {
					Assert.True(reader.Read());
					Assert.Equal("a ? b", reader.GetString(0));
					Assert.Equal("why?", reader.GetString(1));
					// The test expects the declared FoxPro type name without its width, so
					// Character(20) gives "Character".
					Assert.Equal("Character", reader.GetDataTypeName(0));
					Assert.Equal("Integer", reader.GetDataTypeName(2));
					Assert.False(reader.Read());
				}

				command.CommandText = "SELECT * FROM missing";
				Assert.Throws<FoxException>(() => command.ExecuteReader());
			}
		}

		[Fact]
		public void TransactionRollbackUndoesAndCommitKeeps() {
			using (FoxConnection connection = Database.Open("CREATE TABLE t (id Integer)")) {
				FoxCommand command = connection.CreateCommand();
				command.CommandText = "INSERT INTO t VALUES (1)";
				// The first insert runs inside a transaction that is rolled back, so 1 is
				// discarded.
				command.Transaction = connection.BeginTransaction();
				command.ExecuteNonQuery();
				command.Transaction.Rollback();

				FoxTransaction transaction = (FoxTransaction)connection.BeginTransaction();
				Assert.Same(connection, transaction.Connection);
				command.Transaction = transaction;
				command.CommandText = "INSERT INTO t VALUES (2)";
				command.ExecuteNonQuery();
				transaction.Commit();

				// After the commit the command no longer uses the transaction. Only the committed
				// 2 remains, so SUM is 2L.
				command.Transaction = null;
				command.CommandText = "SELECT SUM(id) FROM t";
				Assert.Equal(2L, command.ExecuteScalar());
			}
		}
	}
}
