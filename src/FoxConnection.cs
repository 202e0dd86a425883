/*
 * Wraps an OLE DB connection that uses the VFPOLEDB provider and exposes it as an ADO.NET
 * DbConnection for FoxPro data. A FoxConnectionStringBuilder keeps the connection string as given.
 * Only its FileName is copied into the OLE DB string, as the Data Source. Opening, closing,
 * commands and transactions go to the inner connection, and OleDbException is rethrown as
 * FoxException. GetSchema either passes collections through from OLE DB or builds them from OLE DB
 * schema rows plus one DBGETPROP query per property, then filters rows in memory. Static tables of
 * collection columns, column types and restriction names are built lazily under one lock and
 * shared by all instances.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Transactions;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Data.FoxClient.Properties;

namespace Microsoft.Data.FoxClient {

	public class FoxConnection : DbConnection {

		#region Constants

		/// <summary>
		/// Provider name written into the OLE DB connection string by both constructors and by the
		/// ConnectionString setter.
		/// </summary>
		private const string PROVIDER = "VFPOLEDB";

		#endregion

		#region Attributes

		/// <summary>
		/// Inner connection that does the real work; State, ServerVersion and ConnectionTimeout are
		/// all read from it.
		/// </summary>
		private OleDbConnection _oleDbConnection;
		/// <summary>
		/// Holds the connection string as the caller supplied it. The ConnectionString getter
		/// returns this, not the OLE DB string, which carries only Provider and Data Source.
		/// </summary>
		private FoxConnectionStringBuilder _foxConnStringBuilder;
		/// <summary>
		/// Maps a collection name, compared case-insensitively, to its ordered column names. Its
		/// keys are the set of names GetSchema accepts. A null value means the collection has no
		/// column list here and is passed through from OLE DB or built specially.
		/// </summary>
		private static IDictionary<string, string[]> _supportedCollectionsProperties;

		/// <summary>
		/// Column types parallel to the arrays in _supportedCollectionsProperties: entry i is the
		/// type of column i. Only Restrictions, Tables, TableFields, Views and ViewFields have
		/// entries.
		/// </summary>
		private static IDictionary<string, Type[]> _propertyTypes;

		/// <summary>
		/// Contains the restrictions supported by each collection
		/// </summary>
		private static IDictionary<string, string[]> _restrictions;

		/// <summary>
		/// Contains the schema for the GetSchema method
		/// </summary>
		private static DataTable _metaDataCollections;

		/// <summary>
		/// Guards the lazy building of the static schema members, so no thread sees them half filled
		/// </summary>
		private static readonly object _schemaLock = new object();

		#endregion

		#region Properties

		/// <summary>
		/// Gives other classes in the assembly direct access to the wrapped connection.
		/// </summary>
		internal OleDbConnection OleDbConnection {
			get { return _oleDbConnection; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The OLE DB string starts with only the provider and no data source until
		/// ConnectionString is set.
		/// </summary>
		public FoxConnection() : base() {
			_foxConnStringBuilder = new FoxConnectionStringBuilder();
			_oleDbConnection = new OleDbConnection("Provider=" + PROVIDER);
		}

		/// <summary>
		/// The full string is parsed into the Fox builder, but only its FileName reaches OLE DB, as
		/// Data Source.
		/// </summary>
		public FoxConnection(string connectionString) : base() {
			_foxConnStringBuilder = new FoxConnectionStringBuilder(connectionString);

			OleDbConnectionStringBuilder oleDbConnStringBuilder = new OleDbConnectionStringBuilder();
			oleDbConnStringBuilder.Provider = PROVIDER;
			oleDbConnStringBuilder.DataSource = _foxConnStringBuilder.FileName;

			_oleDbConnection = new OleDbConnection(oleDbConnStringBuilder.ConnectionString);
		}

		#endregion

		#region Public members implementation

		//Override methods
		#region DbConnection implementation

		public override string ConnectionString {
			get { return _foxConnStringBuilder.ConnectionString; }
			// Changing the string is refused unless the connection is closed. The OLE DB string is
			// then rebuilt from scratch, so no earlier OLE DB keys survive.
			set {
				if (State != ConnectionState.Closed)
					throw new FoxException(Resources.FoxConnection_CannotChangeConnectionString);

				_foxConnStringBuilder.ConnectionString = value;

				OleDbConnectionStringBuilder oleDbConnStringBuilder = new OleDbConnectionStringBuilder();
				oleDbConnStringBuilder.Provider = PROVIDER;
				oleDbConnStringBuilder.DataSource = _foxConnStringBuilder.FileName;

				_oleDbConnection.ConnectionString = oleDbConnStringBuilder.ConnectionString;
			}
		}

		public override int ConnectionTimeout {
			get { return _oleDbConnection.ConnectionTimeout; }
		}

		public override string Database {
			get {
				// Returns the file name only for a database container, matched case-insensitively.
				// For example, "shop.DBC" is returned as is, while "orders.dbf" gives "".
				if (_foxConnStringBuilder.FileName.EndsWith(".dbc", true, null))
					return _foxConnStringBuilder.FileName;
				return "";
			}
		}

		/*Return the path to the file which the connection is currently associated*/
		public override string DataSource {
			get { return _foxConnStringBuilder.FileName; }
		}

		/// <summary>
		/// Same value as DataSource, under the Fox-specific name.
		/// </summary>
		public string FileName {
			get { return _foxConnStringBuilder.FileName; }
		}

		public override string ServerVersion {
			get { return _oleDbConnection.ServerVersion; }
		}

		public override ConnectionState State {
			get { return _oleDbConnection.State; }
		}

		private static IDictionary<string, string[]> Restrictions {

			get {
				// Lazily builds the restriction table on first use. The lock keeps two threads
				// from filling the shared dictionary at the same time.
				lock (_schemaLock) {
					if (_restrictions == null)
						InitRestrictions();
				}
				return _restrictions;
			}
		}

		private static IDictionary<string, string[]> SupportedCollectionsProperties {

			get {
				// InitSupportedObjects fills both this dictionary and _propertyTypes, so whichever
				// of the two properties is read first builds both.
				lock (_schemaLock) {
					if (_supportedCollectionsProperties == null)
						InitSupportedObjects();
				}
				return _supportedCollectionsProperties;
			}
		}

		private static IDictionary<string, Type[]> PropertyTypes {

			get {
				lock (_schemaLock) {
					// Same lazy path as SupportedCollectionsProperties, because both fields come
					// from one initializer.
					if (_propertyTypes == null)
						InitSupportedObjects();
				}
				return _propertyTypes;
			}
		}

		private static DataTable MetaDataCollections {

			get {
				// The nested Restrictions and SupportedCollectionsProperties reads take the same
				// lock again on the same thread. C# locks are re-entrant, so this does not
				// deadlock. The finished table is cached and handed out by reference to every
				// caller.
				lock (_schemaLock) {
					if (_metaDataCollections == null) {
						_metaDataCollections = CreateSchema();
						//Filling the database schema.
						foreach (string collectionName in SupportedCollectionsProperties.Keys) {
							DataRow tableInfo = _metaDataCollections.NewRow();

							tableInfo["CollectionName"] = collectionName;
							if (Restrictions.ContainsKey(collectionName)) {
								tableInfo["NumberOfRestrictions"] = Restrictions[collectionName].Length;
								//Because MS Fox Provider has not any means to determine the difference between collection restrictions and collection indentifiers, I'll adopt the same value of NumberOfRestrictions to NumberOfIdentifiers.
								tableInfo["NumberOfIdentifiers"] = tableInfo["NumberOfRestrictions"];
							}
							else {
								tableInfo["NumberOfRestrictions"] = 0;
								tableInfo["NumberOfIdentifiers"] = 0;
							}
							_metaDataCollections.Rows.Add(tableInfo);
						}
					}
				}
				return _metaDataCollections;
			}
		}

		public override void EnlistTransaction(Transaction transaction) {
			// Enlisting in a System.Transactions transaction is not available on this connection;
			// use BeginTransaction instead.
			throw new NotSupportedException("FoxClient::FoxConnection::EnlistTransaction is not implemented");
		}

		public override void Open() {

			try {
				// Only OleDbException is wrapped, with the original kept as the inner exception;
				// other exception types propagate unchanged.
				_oleDbConnection.Open();
			}
			catch (OleDbException ex) {
				throw new FoxException(ex.Message, ex);
			}
		}

		public override void Close() {

			try {
				// Same wrapping as Open, so callers only need to catch FoxException for provider
				// errors.
				_oleDbConnection.Close();
			}
			catch (OleDbException ex) {
				throw new FoxException(ex.Message, ex);
			}
		}

		#endregion

		#region FoxConnection implementation

		public FoxCommand CreateCommand() {
			// The cast holds because CreateDbCommand constructs a FoxCommand.
			return (FoxCommand)this.CreateDbCommand();
		}

		#endregion

		public override DataTable GetSchema() {

			// Even the static metadata table is refused on a connection that is not open.
			if (State != ConnectionState.Open)
				throw new FoxException(Resources.FoxConnection_OpenConnectionForGetSchema);

			return MetaDataCollections;
		}

		public override DataTable GetSchema(string collectionName) {
			// A null restriction array is later expanded to one null per restriction, meaning "no
			// filter".
			return GetSchema(collectionName, null);
		}

		/// <summary>
		/// Dispatches a schema request. It validates the collection name, then normalises the
		/// restriction values to the collection's restriction count, then builds or fetches the
		/// table. Each OLE DB failure along the way is rethrown as FoxException.
		/// </summary>
		public override DataTable GetSchema(string collectionName, string[] restrictionValues) {

			if (State != ConnectionState.Open)
				throw new FoxException(Resources.FoxConnection_OpenConnectionForGetSchema);

			// The lookup is case-insensitive, so "tables" and "TABLES" both match "Tables".
			if (!SupportedCollectionsProperties.ContainsKey(collectionName))
				throw new FoxException(string.Format(Resources.FoxConnection_GetSchemaUnknownCollection, collectionName));

			DataTable schema = null;

			string[] actualRestrictions = null;
			// The restriction names found here define what each positional entry of
			// restrictionValues means.
			if (Restrictions.ContainsKey(collectionName)) {
				actualRestrictions = Restrictions[collectionName];
			}
			// Collections without restriction names accept no restriction values. Every such
			// supported name has a case in the switch below.
			if (actualRestrictions == null) {
				if (restrictionValues == null || restrictionValues.Length == 0) {
					switch (collectionName.ToLower()) {
						case "metadatacollections":
							schema = MetaDataCollections;
							break;
						case "restrictions":
							schema = CreateRestrictionSchema();
							break;
						case "datasourceinformation":
							try {
								// DataSourceInformation, ReservedWords and DataTypes come straight
								// from the OLE DB provider, unmodified.
								schema = _oleDbConnection.GetSchema("DataSourceInformation");
							}
							catch (OleDbException ex) {
								throw new FoxException(ex.Message, ex);
							}
							break;
						case "reservedwords":
							try {
								schema = _oleDbConnection.GetSchema("ReservedWords");
							}
							catch (OleDbException ex) {
								throw new FoxException(ex.Message, ex);
							}
							break;
						case "datatypes":
							try {
								schema = _oleDbConnection.GetSchema("DataTypes");
							}
							catch (OleDbException ex) {
								throw new FoxException(ex.Message, ex);
							}
							break;
					}
				}
				else {
					// Even a single value, such as {"x"}, passed for a collection like DataTypes
					// raises this error.
					throw new FoxException(string.Format(Resources.FoxConnection_GetSchemaTooManyRestrictions, collectionName));
				}
			}
			else {
				if (restrictionValues==null)
				{
					// Makes every later restrictionValues[n] index valid when the caller passed no
					// restrictions.
					restrictionValues = new string[actualRestrictions.Length];

					for (int i = 0; i < restrictionValues.Length; i++)
					{
						restrictionValues[i] = null;
					}
				}
				else
				{
					// More values than restriction names is an error. Fewer values are padded with
					// nulls below; for example, TableFields with {"orders"} becomes {"orders",
					// null}.
					if (actualRestrictions.Length < restrictionValues.Length)
						throw new FoxException(string.Format(Resources.FoxConnection_GetSchemaWrongRestrictions, collectionName, actualRestrictions.Length));

					if (actualRestrictions.Length > restrictionValues.Length)
					{
						string[] temp = restrictionValues;
						restrictionValues = new string[actualRestrictions.Length];
						for (int i = 0; i < temp.Length; i++)
						{
							restrictionValues[i] = temp[i];
						}
						for (int i = temp.Length; i < restrictionValues.Length; i++) 
						{
							restrictionValues[i] = null;
						}
					}
				}

				if (collectionName.Equals("Tables", StringComparison.OrdinalIgnoreCase))
				{
					// Tables has one restriction, the table name; null lists all tables.
					schema = CreateTableSchema(restrictionValues[0]);
				}
				else if (collectionName.Equals("Views", StringComparison.OrdinalIgnoreCase))
				{
					schema = CreateViewSchema(restrictionValues[0]);
				}
				else if (collectionName.Equals("TableFields", StringComparison.OrdinalIgnoreCase))
				{
					// Arguments are table name then field name, in the order set by
					// InitRestrictions.
					schema = CreateTableFieldSchema(restrictionValues[0], restrictionValues[1]);
				}
				else if (collectionName.Equals("ViewFields", StringComparison.OrdinalIgnoreCase))
				{
					schema = CreateViewFieldSchema(restrictionValues[0], restrictionValues[1]);
				}
				else if (collectionName.Equals("Indexes", StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						// OLE DB Indexes restrictions are positional: the index name goes in the
						// third slot and the table name in the fifth. FilterOleDbSchema renames
						// INDEX_NAME to IndexName, which is why the column filter below uses that
						// name.
						schema = FilterOleDbSchema(_oleDbConnection.GetSchema("Indexes", new string[] {null, null, restrictionValues[1], null, restrictionValues[0] }));
					}
					catch (OleDbException ex)
					{
						throw new FoxException(ex.Message, ex);
					}

					if (restrictionValues[1] != null)
					{
						// Runs a second, in-memory filter on the renamed column; Filter compares
						// with Equals, so the match is exact and case-sensitive.
						schema = Filter(schema, new string[] {"IndexName"}, new string[] {restrictionValues[1] });
					}
				}
				else if (collectionName.Equals("Procedures", StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						// The procedure name goes in the third of the four OLE DB restriction
						// slots.
						schema = FilterOleDbSchema(_oleDbConnection.GetSchema("Procedures", new string[] {null, null, restrictionValues[0], null }));
					}
					catch (OleDbException ex)
					{
						throw new FoxException(ex.Message, ex);
					}

					if (restrictionValues[0] != null)
					{
						schema = Filter(schema, new string[] {"ProcedureName"}, new string[] {restrictionValues[0] });
					}
				}
				else if (collectionName.Equals("PrimaryKeys", StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						// Primary keys are read through the OleDbSchemaGuid API; the table name
						// goes in the third slot.
						schema = FilterOleDbSchema(_oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] {null, null, restrictionValues[0]}));
					}
					catch (OleDbException ex)
					{
						throw new FoxException(ex.Message, ex);
					}
				}
				else if (collectionName.Equals("ForeignKeys", StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						// The primary-key table name goes in the third slot and the foreign-key
						// table name in the sixth, following the PkTableName/FkTableName order.
						schema = FilterOleDbSchema(_oleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, new object[] {null, null, restrictionValues[0], null, null, restrictionValues[1]}));
					}
					catch (OleDbException ex)
					{
						throw new FoxException(ex.Message, ex);
					}
				}
				else
				{
					int cont = 0;
					for (int i = 0; i < restrictionValues.Length; i++) 
					{
						if (restrictionValues[i] != null) cont++;
					}

					string[] properties = new string[cont];
					string[] values = new string[cont];

					int j=0;
					for (int i = 0; i < restrictionValues.Length; i++) 
					{
						if (restrictionValues[i] != null) 
						{
							properties[j] = actualRestrictions[i];
							values[j] = restrictionValues[i];
							j++;
						}
					}

					schema = GetSchema(collectionName);

					schema = Filter(schema, properties, values);
				}
			}

			return schema;
		}

		public override void ChangeDatabase(string databaseName) {

			// The comparison with Database is ordinal and case-sensitive. For a .dbf connection
			// Database is "", so any non-empty name causes a reconnect. A null databaseName throws
			// NullReferenceException here.
			if (!databaseName.Equals(this.Database)) {
				if (State == ConnectionState.Closed)
					throw new FoxException(Resources.FoxConnection_CannotChangeDatabase);

				// The connection must be closed first, because the ConnectionString setter refuses
				// changes while it is open.
				this.Close();
				_foxConnStringBuilder.FileName = databaseName;
				// Reassigning the builder's own string runs the setter, which copies the new
				// FileName into the OLE DB string before reopening.
				this.ConnectionString = _foxConnStringBuilder.ConnectionString;
				this.Open();
			}
		}

		#endregion

		#region Protected members implementation

		protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {

			try {
				// The OLE DB transaction is wrapped together with this connection, so the
				// FoxTransaction can report its owner.
				return new FoxTransaction(_oleDbConnection.BeginTransaction(isolationLevel), this);
			}
			catch (OleDbException ex) {
				throw new FoxException(ex.Message, ex);
			}
		}

		protected override DbCommand CreateDbCommand() {
			// Each command wraps an OLE DB command bound to the inner connection, plus a back
			// reference to this wrapper.
			return new FoxCommand(_oleDbConnection.CreateCommand(), this);
		}

		#endregion

		#region Private members implementation

		/// <summary>
		/// The position of each name is the position of its value in GetSchema's restrictionValues.
		/// For example, for ForeignKeys, value 0 is the primary-key table and value 1 is the
		/// foreign-key table.
		/// </summary>
		private static void InitRestrictions() {

			_restrictions = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
			_restrictions.Add("Indexes", new string[] {"TableName", "IndexName"});
			_restrictions.Add("Tables", new string[] {"TableName"});
			_restrictions.Add("TableFields", new string[] {"TableName", "FieldName"});
			_restrictions.Add("Views", new string[] {"ViewName"});
			_restrictions.Add("ViewFields", new string[] {"ViewName", "FieldName"});
			_restrictions.Add("Procedures", new string[] {"ProcedureName"});
			_restrictions.Add("PrimaryKeys", new string[] {"TableName"});
			_restrictions.Add("ForeignKeys", new string[] {"PkTableName", "FkTableName"});
		}

		/// <summary>
		/// Column positions here matter: GetProperties fetches DBGETPROP values by index range, so
		/// inserting or reordering a name shifts which properties are queried. Each names array
		/// must stay the same length as its type array.
		/// </summary>
		private static void InitSupportedObjects() {

			_supportedCollectionsProperties = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
			_propertyTypes = new Dictionary<string, Type[]>(StringComparer.OrdinalIgnoreCase);

			_supportedCollectionsProperties.Add("DataSourceInformation", null);
			_supportedCollectionsProperties.Add("DataTypes", null);
			_supportedCollectionsProperties.Add("ForeignKeys", null);
			_supportedCollectionsProperties.Add("Indexes", null);
			_supportedCollectionsProperties.Add("MetaDataCollections", null);
			_supportedCollectionsProperties.Add("PrimaryKeys", null);
			_supportedCollectionsProperties.Add("Procedures", null);
			_supportedCollectionsProperties.Add("ReservedWords", null);
			string[] properties = { "CollectionName",
									      "RestrictionName",
									      "RestrictionNumber" };
			_supportedCollectionsProperties.Add("Restrictions", properties);
			Type[] propertyTypes = { typeof(string),
										   typeof(string),
										   typeof(int) };
			_propertyTypes.Add("Restrictions", propertyTypes);
			// Indexes 1 to 8 (Comment to UpdateTrigger) are read with DBGETPROP. TableName,
			// DateCreated and DateModified come from the OLE DB Tables schema.
			properties = new string[] { "TableName",
										"Comment",
										"DeleteTrigger",
										"InsertTrigger",
										"Path",
										"PrimaryKey",
										"RuleExpression",
										"RuleText",
										"UpdateTrigger",
										"DateCreated",
										"DateModified" };
			_supportedCollectionsProperties.Add("Tables", properties);
			propertyTypes = new Type[] {typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(string),
							            typeof(DateTime),
							            typeof(DateTime)};
			_propertyTypes.Add("Tables", propertyTypes);
			// Indexes 0 to 5 are filled from the OLE DB Columns schema. Indexes 6 to 14 (Caption
			// to RuleText) are read with DBGETPROP.
			properties = new string[] {"FieldName",
										"TableName",
										"DataType",
										"Width",
										"Decimal",
										"Ordinal",
										"Caption",
										"Comment",
										"DefaultValue",
										"DisplayClass",
										"DisplayClassLibrary",
										"Format",
										"InputMask",
										"RuleExpression",
										"RuleText" };
			_supportedCollectionsProperties.Add("TableFields", properties);
			propertyTypes = new Type[] {typeof(string),
										typeof(string),
										typeof(string),
										typeof(int),
										typeof(int),
										typeof(int),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string)};
			_propertyTypes.Add("TableFields", propertyTypes);
			// Only ViewName comes from OLE DB; indexes 1 to 22 are each read with one DBGETPROP
			// query per view.
			properties = new string[] {"ViewName",
										"AllowSimultaneousFetch",
										"BatchUpdateCount",
										"Comment",
										"CompareMemo",
										"ConnectName",
										"FetchAsNeeded",
										"FetchMemo",
										"FetchSize",
										"MaxRecords",
										"Offline",
										"ParameterList",
										"Prepared",
										"RuleExpression",
										"RuleText",
										"SendUpdates",
										"ShareConnection",
										"SourceType",
										"SQL",
										"Tables",
										"UpdateType",
										"UseMemoSize",
										"WhereType" };
			_supportedCollectionsProperties.Add("Views", properties);
			propertyTypes = new Type[] {typeof(string),
											typeof(bool),
											typeof(int),
											typeof(string),
											typeof(bool),
											typeof(string),
											typeof(bool),
											typeof(bool),
											typeof(int),
											typeof(int),
											typeof(bool),
											typeof(string),
											typeof(bool),
											typeof(string),
											typeof(string),
											typeof(bool),
											typeof(bool),
											typeof(int),
											typeof(string),
											typeof(string),
											typeof(int),
											typeof(int),
											typeof(int)};
			_propertyTypes.Add("Views", propertyTypes);
			// DataType, Width and Decimal are parsed from the DBGETPROP DataType text. Indexes 6
			// to 15 (Caption to UpdateName) are read with DBGETPROP.
			properties = new string[] {"FieldName",
											"ViewName",
											"DataType",
											"Width",
											"Decimal",
											"Ordinal",
											"Caption",
											"Comment",
											"DisplayClass",
											"DisplayClassLibrary",
											"DefaultValue",
											"KeyField",
											"RuleExpression",
											"RuleText",
											"Updatable",
											"UpdateName" };
			_supportedCollectionsProperties.Add("ViewFields", properties);
			propertyTypes = new Type[] {typeof(string),
										typeof(string),
										typeof(string),
										typeof(int),
										typeof(int),
										typeof(int),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(string),
										typeof(bool),
										typeof(string),
										typeof(string),
										typeof(bool),
										typeof(string)};
			_propertyTypes.Add("ViewFields", propertyTypes);
		}

		/// <summary>
		/// Rows are filled before they are added to the table; once added, their read-only cells
		/// can't be changed. Because CollectionName is unique, adding a duplicate collection name
		/// would fail.
		/// </summary>
		private static DataTable CreateSchema() {

			DataTable metaDataCollections = new DataTable();

			DataColumn colCollectionName = new DataColumn();
			colCollectionName.DataType = typeof(string);
			colCollectionName.ColumnName = "CollectionName";
			colCollectionName.AutoIncrement = false;
			colCollectionName.Caption = "CollectionName";
			colCollectionName.ReadOnly = true;
			colCollectionName.Unique = true;
			metaDataCollections.Columns.Add(colCollectionName);

			DataColumn colNumberOfRestrictions = new DataColumn();
			colNumberOfRestrictions.DataType = typeof(int);
			colNumberOfRestrictions.ColumnName = "NumberOfRestrictions";
			colNumberOfRestrictions.AutoIncrement = false;
			colNumberOfRestrictions.Caption = "NumberOfRestrictions";
			colNumberOfRestrictions.ReadOnly = true;
			colNumberOfRestrictions.Unique = false;
			metaDataCollections.Columns.Add(colNumberOfRestrictions);

			DataColumn colNumberOfIdentifiers = new DataColumn();
			colNumberOfIdentifiers.DataType = typeof(int);
			colNumberOfIdentifiers.ColumnName = "NumberOfIdentifiers";
			colNumberOfIdentifiers.AutoIncrement = false;
			colNumberOfIdentifiers.Caption = "NumberOfIdentifiers";
			colNumberOfIdentifiers.ReadOnly = true;
			colNumberOfIdentifiers.Unique = false;
			metaDataCollections.Columns.Add(colNumberOfIdentifiers);

			return metaDataCollections;
		}

		/// <summary>
		/// The range is inclusive and clipped to the array length, and each property costs one
		/// query. For example, Tables with indexes 1 to 8 runs 8 queries per table.
		/// </summary>
		private void GetProperties(string collectionName, string collectionType, string collectionKey, DataRow row, int startIndex, int endIndex) {
			string[] properties = SupportedCollectionsProperties[collectionKey];

			for (int i = startIndex; i <= endIndex && i < properties.Length; i++) {
				GetProperty(collectionName, collectionType, properties[i], row);
			}
		}

		private void GetProperty(string collectionName, string collectionType, string propertyName, DataRow row) {
			using (OleDbCommand command = _oleDbConnection.CreateCommand()) {
				// Builds an expression command of the form =DBGETPROP("name", "TYPE", "property"),
				// inserting the names as is between quotes. The row must have a column named
				// propertyName, and the result must fit that column's type.
				command.CommandText = "=DBGETPROP(\"" + collectionName + "\", \"" + collectionType + "\", \"" + propertyName + "\")";
				using (OleDbDataReader reader = command.ExecuteReader()) {
					reader.Read();
					// Only the first column of the first row is used.
					row[propertyName] = reader[0];
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Creates one read-only column per non-null name, with types taken from the parallel
		/// PropertyTypes array. The result has no rows.
		/// </summary>
		private DataTable CreateSchemaStructure(string collectionName) {

			DataTable tableSchema = new DataTable();

			string[] properties = SupportedCollectionsProperties[collectionName];
			Type[] propertyType = PropertyTypes[collectionName];
			for (int i = 0; i < properties.Length; i++) {
				if (properties[i] != null) {
					DataColumn col = new DataColumn();
					col.DataType = propertyType[i];
					col.ColumnName = properties[i];
					col.AutoIncrement = false;
					col.Caption = properties[i];
					col.ReadOnly = true;
					col.Unique = false;
					tableSchema.Columns.Add(col);
				}
			}

			return tableSchema;
		}

		private DataTable CreateTableSchema() {

			//Create de thesis table.
			DataTable tableSchema = CreateSchemaStructure("Tables");

			//Copy the Database Schema Table
			DataTable fileTable = _oleDbConnection.GetSchema("Tables");

			foreach (DataRow fileRow in fileTable.Rows) {
				if (fileRow["TABLE_TYPE"].Equals("TABLE")) {
					DataRow newRow = tableSchema.NewRow();

					newRow["TableName"] = fileRow["TABLE_NAME"];
					newRow["DateCreated"] = fileRow["DATE_CREATED"];
					newRow["DateModified"] = fileRow["DATE_MODIFIED"];

					GetProperties(fileRow["TABLE_NAME"].ToString(), "TABLE", "Tables", newRow, 1, 8);

					tableSchema.Rows.Add(newRow);
				}
			}
			return tableSchema;
		}

		/// <summary>
		/// Passing "TABLE" as the fourth OLE DB restriction excludes views, and a null tableName
		/// lists every table. For example, five tables cost five OLE DB rows plus 40 DBGETPROP
		/// queries.
		/// </summary>
		private DataTable CreateTableSchema(string tableName) {

			//Create de thesis table.
			DataTable tableSchema = CreateSchemaStructure("Tables");

			//Copy the Database Schema Table
			DataTable fileTable = _oleDbConnection.GetSchema("Tables", new string[] {null, null, tableName, "TABLE"});

			foreach (DataRow fileRow in fileTable.Rows) {
				DataRow newRow = tableSchema.NewRow();

				newRow["TableName"] = fileRow["TABLE_NAME"];
				newRow["DateCreated"] = fileRow["DATE_CREATED"];
				newRow["DateModified"] = fileRow["DATE_MODIFIED"];

				GetProperties(fileRow["TABLE_NAME"].ToString(), "TABLE", "Tables", newRow, 1, 8);

				tableSchema.Rows.Add(newRow);
			}

			return tableSchema;
		}

		private DataTable CreateViewSchema() {

			//Create de thesis table.
			DataTable viewSchema = CreateSchemaStructure("Views");

			//Copy the Database Schema Table
			DataTable fileView = _oleDbConnection.GetSchema("Views");

			foreach (DataRow fileRow in fileView.Rows) {
				DataRow newRow = viewSchema.NewRow();

				newRow["ViewName"] = fileRow["TABLE_NAME"];

				GetProperties(fileRow["TABLE_NAME"].ToString(), "VIEW", "Views", newRow, 1, 22);

				viewSchema.Rows.Add(newRow);
			}

			return viewSchema;
		}

		/// <summary>
		/// The view name goes in the third OLE DB restriction slot, and each view row then costs 22
		/// DBGETPROP queries.
		/// </summary>
		private DataTable CreateViewSchema(string viewName) {

			//Create de thesis table.
			DataTable viewSchema = CreateSchemaStructure("Views");

			//Copy the Database Schema Table
			DataTable fileView = _oleDbConnection.GetSchema("Views", new string[] {null, null, viewName });

			foreach (DataRow fileRow in fileView.Rows) {
				DataRow newRow = viewSchema.NewRow();

				newRow["ViewName"] = fileRow["TABLE_NAME"];

				GetProperties(fileRow["TABLE_NAME"].ToString(), "VIEW", "Views", newRow, 1, 22);

				viewSchema.Rows.Add(newRow);
			}

			return viewSchema;
		}

		private DataTable CreateTableFieldSchema() {

			//Create de thesis table.
			DataTable fieldSchema = CreateSchemaStructure("TableFields");
			DataTable fileView = _oleDbConnection.GetSchema("Views");
			ArrayList views = new ArrayList();

			foreach (DataRow fileRow in fileView.Rows) {
				views.Add(fileRow["TABLE_NAME"]);
			}

			//Copy the Database Schema Table
			fileView = _oleDbConnection.GetSchema("columns");
			foreach (DataRow fileRow in fileView.Rows) {
				if (!views.Contains(fileRow["TABLE_NAME"])) {
					DataRow newRow = fieldSchema.NewRow();

					newRow["FieldName"] = fileRow["COLUMN_NAME"];
					newRow["TableName"] = fileRow["TABLE_NAME"];
					newRow["DataType"] = FoxUtilities.ConvertOleDbCodeTypeToFoxType(fileRow["DATA_TYPE"].ToString());
					newRow["Ordinal"] = fileRow["ORDINAL_POSITION"];
					if (fileRow["CHARACTER_MAXIMUM_LENGTH"].ToString().Equals("")) {
						newRow["Width"] = fileRow["NUMERIC_PRECISION"];
					}
					else {
						newRow["Width"] = fileRow["CHARACTER_MAXIMUM_LENGTH"];
					}
					newRow["Decimal"] = fileRow["NUMERIC_SCALE"];

					GetProperties(newRow["TableName"].ToString() + "." + newRow["FieldName"].ToString(), "FIELD", "TableFields", newRow, 6, 14);

					fieldSchema.Rows.Add(newRow);
				}
			}

			return fieldSchema;
		}

		/// <summary>
		/// First lists matching tables (views excluded), then asks OLE DB for each table's columns.
		/// The fieldName is passed to OLE DB and checked again below.
		/// </summary>
		private DataTable CreateTableFieldSchema(string tableName, string fieldName) {

			//Create de thesis table.
			DataTable fieldSchema = CreateSchemaStructure("TableFields");
			DataTable fileTables = _oleDbConnection.GetSchema("Tables", new string[] {null, null, tableName, "TABLE"});

			foreach (DataRow fileTable in fileTables.Rows) {
				DataTable fileFields = _oleDbConnection.GetSchema("Columns", new string[] { null, null, fileTable["TABLE_NAME"].ToString(), fieldName });
				foreach (DataRow fileField in fileFields.Rows) {
					// Keeps only columns whose name matches fieldName ignoring case; a null
					// fieldName keeps all of them.
					if ((fieldName == null) || (fieldName.Equals(fileField["COLUMN_NAME"] as string, StringComparison.OrdinalIgnoreCase))) {
						DataRow newRow = fieldSchema.NewRow();

						newRow["FieldName"] = fileField["COLUMN_NAME"];
						newRow["TableName"] = fileField["TABLE_NAME"];
						newRow["DataType"] = FoxUtilities.ConvertOleDbCodeTypeToFoxType(fileField["DATA_TYPE"].ToString());
						newRow["Ordinal"] = fileField["ORDINAL_POSITION"];
						// A null character length converts to "". For example, a 20-character
						// field gets Width 20, while a numeric field falls back to its precision.
						if (fileField["CHARACTER_MAXIMUM_LENGTH"].ToString().Equals("")) {
							newRow["Width"] = fileField["NUMERIC_PRECISION"];
						}
						else {
							newRow["Width"] = fileField["CHARACTER_MAXIMUM_LENGTH"];
						}
						newRow["Decimal"] = fileField["NUMERIC_SCALE"];

						// Field properties are addressed as "table.field" with type FIELD, indexes
						// 6 to 14.
						GetProperties(newRow["TableName"].ToString() + "." + newRow["FieldName"].ToString(), "FIELD", "TableFields", newRow, 6, 14);

						fieldSchema.Rows.Add(newRow);
					}
				}
			}

			return fieldSchema;
		}

		private DataTable CreateViewFieldSchema() {

			//Create de thesis table.
			DataTable fieldSchema = CreateSchemaStructure("ViewFields");
			DataTable fileView = _oleDbConnection.GetSchema("Views");
			ArrayList tables = new ArrayList();

			foreach (DataRow fileRow in fileView.Rows) {
				tables.Add(fileRow["TABLE_NAME"]);
			}

			//Copy the Database Schema Table
			fileView = _oleDbConnection.GetSchema("columns");
			foreach (DataRow fileRow in fileView.Rows) {
				if (tables.Contains(fileRow["TABLE_NAME"])) {
					DataRow newRow = fieldSchema.NewRow();

					newRow["FieldName"] = fileRow["COLUMN_NAME"];
					newRow["ViewName"] = fileRow["TABLE_NAME"];
					newRow["Ordinal"] = fileRow["ORDINAL_POSITION"];
					FillDataTypeWidthDecimalColumn(newRow, newRow["ViewName"].ToString() + "." + newRow["FieldName"].ToString());

					GetProperties(newRow["ViewName"].ToString() + "." + newRow["FieldName"].ToString(), "FIELD", "ViewFields", newRow, 6, 15);

					fieldSchema.Rows.Add(newRow);
				}
			}

			return fieldSchema;
		}

		/// <summary>
		/// Views are found by name, then each view's columns are read and matched on fieldName the
		/// same way as table fields.
		/// </summary>
		private DataTable CreateViewFieldSchema(string viewName, string fieldName) {

			//Create de thesis table.
			DataTable fieldSchema = CreateSchemaStructure("ViewFields");
			DataTable fileViews = _oleDbConnection.GetSchema("Views", new string[] {null, null, viewName });

			foreach (DataRow fileView in fileViews.Rows) {
				DataTable fileFields = _oleDbConnection.GetSchema("Columns", new string[] { null, null, fileView["TABLE_NAME"].ToString(), fieldName });
				foreach (DataRow fileField in fileFields.Rows) {
					if ((fieldName == null) || (fieldName.Equals(fileField["COLUMN_NAME"] as string, StringComparison.OrdinalIgnoreCase))) {
						DataRow newRow = fieldSchema.NewRow();

						newRow["FieldName"] = fileField["COLUMN_NAME"];
						newRow["ViewName"] = fileField["TABLE_NAME"];
						newRow["Ordinal"] = fileField["ORDINAL_POSITION"];
						// Type, width and decimals come from DBGETPROP text here, not from the OLE
						// DB column metadata used for tables.
						FillDataTypeWidthDecimalColumn(newRow, newRow["ViewName"].ToString() + "." + newRow["FieldName"].ToString());

						GetProperties(newRow["ViewName"].ToString() + "." + newRow["FieldName"].ToString(), "FIELD", "ViewFields", newRow, 6, 15);

						fieldSchema.Rows.Add(newRow);
					}
				}
			}

			return fieldSchema;
		}

		/// <summary>
		/// Emits one row per restriction name, numbered from 1 within each collection. For example,
		/// ForeignKeys gives (PkTableName, 1) and (FkTableName, 2); 12 rows in all.
		/// </summary>
		private DataTable CreateRestrictionSchema() {

			//Create de thesis table.
			DataTable restrictionSchema = CreateSchemaStructure("Restrictions");

			int num;
			string[] restrictions;
			foreach (string collectionName in Restrictions.Keys) {
				num = 0;
				restrictions = Restrictions[collectionName];
				foreach (string restriction in restrictions) {
					DataRow newRow = restrictionSchema.NewRow();

					newRow["CollectionName"] = collectionName;
					newRow["RestrictionName"] = restriction;
					num += 1;
					newRow["RestrictionNumber"] = num;

					restrictionSchema.Rows.Add(newRow);
				}
			}
			return restrictionSchema;
		}

		/// <summary>
		/// Copy then Clear keeps the column layout but no rows. A row is kept only if every listed
		/// column Equals its value, so DBNull never matches and the case must match exactly. Kept
		/// rows are copied cell by cell, by column index.
		/// </summary>
		private DataTable Filter(DataTable table, string[] columnNames, string[] cellValues) {
			DataTable resultTable = table.Copy();
			resultTable.Rows.Clear();

			foreach (DataRow row in table.Rows) {
				bool testResult = false;
				for (int i = 0; i < columnNames.Length; i++) {
					if (!(row[columnNames[i]].Equals(cellValues[i]))) {
						testResult = true;
						break;
					}
				}

				if (!testResult) {
					DataRow newRow = resultTable.NewRow();
					for (int i = 0; i < table.Columns.Count; i++) {
						newRow[i] = row[i];
					}
					resultTable.Rows.Add(newRow);
				}
			}

			return resultTable;
		}

		/// <summary>
		/// Renames and drops columns on the passed table itself and returns that same instance. For
		/// example, TABLE_CATALOG becomes TableCatalog and is removed, while INDEX_NAME becomes
		/// IndexName and is kept.
		/// </summary>
		private DataTable FilterOleDbSchema(DataTable oleDbSchema) {

			LinkedList<DataColumn> columnsToRemove = new LinkedList<DataColumn>();
			foreach (DataColumn col in oleDbSchema.Columns) {
				col.ColumnName = GetFoxColumnNameFromOleDbColumnName(col.ColumnName);
				col.Caption = col.ColumnName;
				if ((col.Caption.EndsWith("Schema") || col.Caption.EndsWith("Catalog")) || (col.Caption.Equals("ProcedureType"))) {
					columnsToRemove.AddFirst(col);
				}
			}

			// Columns are collected first and removed afterwards, so the column collection isn't
			// changed while it is being enumerated.
			foreach (DataColumn col in columnsToRemove) {
				oleDbSchema.Columns.Remove(col);
			}

			return oleDbSchema;
		}

		/// <summary>
		/// Lowercases the name, splits it on underscores and capitalises each part; "PK_TABLE_NAME"
		/// gives "PkTableName". An empty part, from a leading or doubled underscore, makes
		/// Substring throw ArgumentOutOfRangeException.
		/// </summary>
		private string GetFoxColumnNameFromOleDbColumnName(string oleDbColumnName) {

			string foxColumnName = "";

			foreach (string s in oleDbColumnName.ToLower().Split('_')) {
				foxColumnName += s.Substring(0, 1).ToUpper() + s.Substring(1);
			}
			return foxColumnName;
		}

		private void FillDataTypeWidthDecimalColumn(DataRow schemaRow, string collectionName) {

			// Writes the raw DataType text into the row first; it is then replaced by the full
			// type name derived from its first character.
			GetProperty(collectionName, "FIELD", "DataType", schemaRow);
			string dataType = schemaRow["DataType"].ToString();
			// An empty DataType string would make dataType[0] throw IndexOutOfRangeException.
			schemaRow["DataType"] = FoxUtilities.GetFoxTypeNameFromFoxTypeAbbreviation(dataType[0]);

			int widthIndex = dataType.IndexOf('(');
			int decimalIndex = dataType.IndexOf(')');
			int widthDecimalSeparator = dataType.IndexOf(',');
			// Reads width and decimals from between the parentheses. For example, "N(10,2)" gives
			// Width "10" and Decimal "2", while "C(20)" gives Width "20" and leaves Decimal unset.
			// Text without parentheses sets neither.
			if ((widthIndex != -1) && (decimalIndex != -1)) {
				if (widthDecimalSeparator != -1) {
					schemaRow["Width"] = dataType.Substring(widthIndex + 1, widthDecimalSeparator - widthIndex - 1);
					schemaRow["Decimal"] = dataType.Substring(widthDecimalSeparator + 1, decimalIndex - widthDecimalSeparator - 1);
				}
				else {
					schemaRow["Width"] = dataType.Substring(widthIndex + 1, decimalIndex - widthIndex - 1);
				}
			}
		}

		#endregion
	}

}
