/*
 * Checks that a FoxDataAdapter and a FoxCommandBuilder work together on a real database file. The
 * adapter fills a DataTable through a set SelectCommand, and the builder then generates the
 * UPDATE, DELETE and INSERT commands that Update runs for changed rows. A second test checks that
 * the builder accepts only backtick quoting.
 */
namespace Microsoft.Data.FoxClient.Tests {
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using Xunit;

	public class AdapterTests {
		[Fact]
		public void UpdateSavesTheChangedRowsThroughGeneratedCommands() {
			using (FoxConnection connection = Database.Open(
				"CREATE TABLE t (id Integer PRIMARY KEY, name Character(20)); INSERT INTO t VALUES (1, 'one'); INSERT INTO t VALUES (2, 'two'); INSERT INTO t VALUES (3, 'three')")) {
				FoxDataAdapter adapter = (FoxDataAdapter)FoxClientFactory.Instance.CreateDataAdapter();
				adapter.SelectCommand = connection.CreateCommand();
				adapter.SelectCommand.CommandText = "SELECT id, name FROM t";
				FoxCommandBuilder builder = new FoxCommandBuilder();
				builder.DataAdapter = adapter;
				List<string> events = new List<string>();
				// Update raises RowUpdating and then RowUpdated for each row it sends, so each
				// event is logged with its statement type and generated SQL.
				adapter.RowUpdating += (sender, e) => events.Add("ing " + e.StatementType + " " + e.Command.CommandText);
				adapter.RowUpdated += (sender, e) => events.Add("ed " + e.StatementType + " " + e.Command.CommandText);

				DataTable table = new DataTable();
				adapter.Fill(table);
				Assert.Equal(3, table.Rows.Count);
				table.Rows[0]["name"] = "uno";
				table.Rows[1].Delete();
				table.Rows.Add(4, "four");
				// Three rows are changed: row 1 is modified, row 2 is deleted and row 4 is added.
				// Row 3 is unchanged and is not sent, so Update reports 3.
				Assert.Equal(3, adapter.Update(table));

				Assert.Equal(6, events.Count);
				Assert.Contains(events, e => e.StartsWith("ing Update UPDATE `t` SET `name` = ?"));
				// In the generated DELETE, the first ? is a flag that is 1 when the original id
				// was null, so null and non-null keys both match.
				Assert.Contains(events, e => e.StartsWith("ed Delete DELETE FROM `t` WHERE (((? = 1 AND `id` IS NULL) OR (`id` = ?))"));
				Assert.Contains(events, e => e.StartsWith("ed Insert INSERT INTO `t` (`id`, `name`) VALUES (?, ?)"));

				DbCommand command = connection.CreateCommand();
				command.CommandText = "SELECT id || name FROM t ORDER BY id";
				List<string> rows = new List<string>();
				using (DbDataReader reader = command.ExecuteReader()) {
					while (reader.Read())
						rows.Add(reader.GetString(0));
				}
				// The rows read back show the rename, the deletion of 2 and the insertion of 4.
				// The || operator joins id and name into one string, such as "1uno".
				Assert.Equal(new[] { "1uno", "3three", "4four" }, rows);
			}
		}

		[Fact]
		public void CommandBuilderQuotesNamesWithBackticksOnly() {
			FoxCommandBuilder builder = new FoxCommandBuilder();
			// Any quote other than a backtick is refused. Setting the prefix to a backtick also
			// sets the suffix.
			Assert.Throws<FoxException>(() => builder.QuotePrefix = "[");
			Assert.Throws<FoxException>(() => builder.QuoteSuffix = "\"");
			builder.QuotePrefix = "`";
			Assert.Equal("`", builder.QuoteSuffix);
			// A backtick inside the name is doubled. A name that is already quoted is returned as
			// it is, not quoted twice.
			Assert.Equal("`a``b`", builder.QuoteIdentifier("a`b"));
			Assert.Equal("`ab`", builder.QuoteIdentifier("`ab`"));
			// Unquoting undoes the doubling, and a name without quotes comes back unchanged.
			Assert.Equal("a`b", builder.UnquoteIdentifier("`a``b`"));
			Assert.Equal("ab", builder.UnquoteIdentifier("ab"));
		}
	}
}
