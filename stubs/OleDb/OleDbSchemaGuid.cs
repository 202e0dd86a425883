// Stand-in for System.Data.OleDb: the schema rowsets that GetOleDbSchemaTable serves.
namespace System.Data.OleDb {
	public static class OleDbSchemaGuid {
		public static readonly Guid Primary_Keys = Guid.NewGuid();
		public static readonly Guid Foreign_Keys = Guid.NewGuid();
	}
}
