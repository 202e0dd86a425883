/*
 * Checks the GetSchema collections of a FoxConnection. The collections are the catalog, tables,
 * views, fields, indexes, keys and procedures. OpenDatabase builds one fixed database for every
 * test, and the tests compare the collections, with and without restrictions, against what it
 * created. The last test checks that unknown collections, wrong restriction counts and a closed
 * connection raise FoxException.
 */
namespace Microsoft.Data.FoxClient.Tests {
	using System;
	using System.Data;
	using Xunit;

	public class SchemaTests {
		/// <summary>
		/// Makes customer and orders, each with a primary key, and links orders.customer_id to
		/// customer.id. It adds one index and a view, and stores the procedure greet in
		/// dbc_procedures.
		/// </summary>
		private static FoxConnection OpenDatabase() {
			return Database.Open(
				"CREATE TABLE customer (id Integer PRIMARY KEY, name Character(20) DEFAULT 'none', balance Numeric(10,2));" +
				"CREATE TABLE orders (num Integer PRIMARY KEY, customer_id Integer REFERENCES customer (id), total Currency);" +
				"CREATE INDEX orders_customer ON orders (customer_id);" +
				"CREATE VIEW rich AS SELECT name, balance FROM customer WHERE balance > 100;" +
				"CREATE TABLE dbc_procedures (name Character(30), code Memo);" +
				"INSERT INTO dbc_procedures VALUES ('greet', 'RETURN \"hello\"');");
		}

		private static DataRow Single(DataTable table) {
			return (DataRow)Assert.Single(table.Rows);
		}

		[Fact]
		public void CatalogCollectionsDescribeTheProvider() {
			using (FoxConnection connection = OpenDatabase()) {
				DataTable collections = connection.GetSchema();
				// The catalog lists 13 collections. TableFields takes 2 restrictions, table then
				// field, as used further down.
				Assert.Equal(13, collections.Rows.Count);
				Assert.Equal(2, collections.Select("CollectionName = 'TableFields'")[0]["NumberOfRestrictions"]);
				Assert.Equal(0, connection.GetSchema("MetaDataCollections").Select("CollectionName = 'DataTypes'")[0]["NumberOfRestrictions"]);
				DataRow[] restrictions = connection.GetSchema("Restrictions").Select("CollectionName = 'ForeignKeys'", "RestrictionNumber");
				// ForeignKeys is filtered first by the primary-key table and second by the
				// foreign-key table.
				Assert.Equal(new object[] { "PkTableName", 1, "FkTableName", 2 },
					new[] { restrictions[0]["RestrictionName"], restrictions[0]["RestrictionNumber"], restrictions[1]["RestrictionName"], restrictions[1]["RestrictionNumber"] });
				Assert.Equal("?", connection.GetSchema("DataSourceInformation").Rows[0]["ParameterMarkerFormat"]);
				Assert.NotEmpty(connection.GetSchema("ReservedWords").Rows);
				Assert.NotEmpty(connection.GetSchema("DataTypes").Select("TypeName = 'Numeric'"));
			}
		}

		[Fact]
		public void TablesViewsAndFieldsComeWithTheirProperties() {
			using (FoxConnection connection = OpenDatabase()) {
				DataTable tables = connection.GetSchema("Tables");
				// Only customer and orders are counted, so the dbc_procedures table is not listed
				// as a table.
				Assert.Equal(2, tables.Rows.Count);
				Assert.Equal(new object[] { "customer", "orders" }, new[] { tables.Rows[0]["TableName"], tables.Rows[1]["TableName"] });
				// The restriction ORDERS matches the table orders, so table names match without
				// regard to case.
				Assert.Equal("num", connection.GetSchema("Tables", new[] { "ORDERS" }).Rows[0]["PrimaryKey"]);

				DataTable views = connection.GetSchema("Views", new[] { "rich" });
				Assert.Equal("SELECT name, balance FROM customer WHERE balance > 100", Single(views)["SQL"]);

				DataTable fields = connection.GetSchema("TableFields");
				// Six fields are expected, three from each user table. The two fields of
				// dbc_procedures are not counted.
				Assert.Equal(6, fields.Rows.Count);
				DataRow balance = fields.Select("FieldName = 'balance'")[0];
				// Numeric(10,2) gives Width 10 and Decimal 2. Ordinals start at 1, so balance, the
				// third field, is 3.
				Assert.Equal(new object[] { "customer", "Numeric", 10, 2, 3 },
					new[] { balance["TableName"], balance["DataType"], balance["Width"], balance["Decimal"], balance["Ordinal"] });
				DataRow name = Single(connection.GetSchema("TableFields", new[] { "customer", "NAME" }));
				// DefaultValue keeps the SQL text of the default, quotes included.
				Assert.Equal(new object[] { "Character", 20, "'none'" }, new[] { name["DataType"], name["Width"], name["DefaultValue"] });

				DataTable viewFields = connection.GetSchema("ViewFields", new[] { "rich" });
				Assert.Equal(2, viewFields.Rows.Count);
				// The view's balance takes its type, width and decimals from customer.balance, at
				// ordinal 2 in the view.
				Assert.Equal(new object[] { "Numeric", 10, 2, 2 },
					new[] { viewFields.Rows[1]["DataType"], viewFields.Rows[1]["Width"], viewFields.Rows[1]["Decimal"], viewFields.Rows[1]["Ordinal"] });
				Assert.Equal("Character", connection.GetSchema("ViewFields").Select("FieldName = 'name'")[0]["DataType"]);
			}
		}

		[Fact]
		public void KeysIndexesAndProceduresAreListedAndFiltered() {
			using (FoxConnection connection = OpenDatabase()) {
				FoxCommand command = connection.CreateCommand();
				command.CommandText = "CREATE UNIQUE INDEX customer_name ON customer (name)";
				command.ExecuteNonQuery();
				// The two indexes are orders_customer and the new customer_name.
				Assert.Equal(2, connection.GetSchema("Indexes").Rows.Count);
				// A null restriction skips the table filter. When both are given, both must match,
				// so orders with customer_name finds nothing.
				DataRow index = Single(connection.GetSchema("Indexes", new[] { null, "customer_name" }));
				Assert.Equal(new object[] { "customer", true, "name" }, new[] { index["TableName"], index["Unique"], index["ColumnName"] });
				Assert.Empty(connection.GetSchema("Indexes", new[] { "orders", "customer_name" }).Rows);

				// Each table has one primary-key column, so the unfiltered list has 2 rows.
				Assert.Equal("id", Single(connection.GetSchema("PrimaryKeys", new[] { "customer" }))["ColumnName"]);
				Assert.Equal(2, connection.GetSchema("PrimaryKeys").Rows.Count);

				// customer is the primary-key table of the one link, so filtering on it finds the
				// link. Filtering on orders in that position finds none.
				DataRow link = Single(connection.GetSchema("ForeignKeys", new[] { "customer" }));
				Assert.Equal(new object[] { "id", "orders", "customer_id" }, new[] { link["PkColumnName"], link["FkTableName"], link["FkColumnName"] });
				Single(connection.GetSchema("ForeignKeys", new[] { null, "orders" }));
				Assert.Empty(connection.GetSchema("ForeignKeys", new[] { "orders" }).Rows);

				// The definition is read from the code column of dbc_procedures, and the
				// restriction filters on the procedure's name.
				Assert.Equal("RETURN \"hello\"", Single(connection.GetSchema("Procedures"))["ProcedureDefinition"]);
				Single(connection.GetSchema("Procedures", new[] { "greet" }));
				Assert.Empty(connection.GetSchema("Procedures", new[] { "other" }).Rows);
			}
		}

		[Fact]
		public void GetSchemaRefusesWhatItCannotAnswer() {
			using (FoxConnection connection = OpenDatabase()) {
				// An unknown collection throws. So do restrictions beyond a collection's count:
				// DataTypes takes none and Tables takes one.
				Assert.Throws<FoxException>(() => connection.GetSchema("Triggers"));
				Assert.Throws<FoxException>(() => connection.GetSchema("DataTypes", new[] { "x" }));
				Assert.Throws<FoxException>(() => connection.GetSchema("Tables", new[] { "a", "b" }));
				connection.Close();
				// A closed connection throws, even for the catalog.
				Assert.Throws<FoxException>(() => connection.GetSchema());
				Assert.Throws<FoxException>(() => connection.GetSchema("Tables"));
			}
		}
	}
}
