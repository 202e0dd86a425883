/*
 * Keeps all of its state in one OleDbParameter made with it. Each property reads and writes that
 * object, and FoxCommand reaches it through the internal OleDbParameter property when it binds.
 * Since the same object is bound on each execute, a value changed between executes, as in the
 * example's loop, needs no extra step.
 */
namespace Microsoft.Data.FoxClient
{
	using System.Data;
	using System.Data.Common;
	using System.Data.OleDb;

	/// <summary>
	/// A parameter of a <see cref="FoxCommand"/>, bound by its position among the ? marks. Forwards
	/// every member to the wrapped OLE DB parameter, so a value set at any time reaches the provider.
	/// </summary>
	public class FoxParameter : DbParameter
	{
		/// <summary>
		/// Assigned only here and never replaced, so FoxCommand binds the very object these
		/// properties change.
		/// </summary>
		private OleDbParameter _oleDbParameter = new OleDbParameter ();

		internal OleDbParameter OleDbParameter
		{
			get { return this._oleDbParameter; }
		}

		// properties
		public override DbType DbType
		{
			get { return this._oleDbParameter.DbType; }
			set { this._oleDbParameter.DbType = value; }
		}

		public override ParameterDirection Direction
		{
			get { return this._oleDbParameter.Direction; }
			set { this._oleDbParameter.Direction = value; }
		}

		public override bool IsNullable
		{
			get { return this._oleDbParameter.IsNullable; }
			set { this._oleDbParameter.IsNullable = value; }
		}

		public override string ParameterName
		{
			get { return this._oleDbParameter.ParameterName; }
			set { this._oleDbParameter.ParameterName = value; }
		}

		public override int Size
		{
			get { return this._oleDbParameter.Size; }
			set { this._oleDbParameter.Size = value; }
		}

		public override string SourceColumn
		{
			get { return this._oleDbParameter.SourceColumn; }
			set { this._oleDbParameter.SourceColumn = value; }
		}

		public override bool SourceColumnNullMapping
		{
			get { return this._oleDbParameter.SourceColumnNullMapping; }
			set { this._oleDbParameter.SourceColumnNullMapping = value; }
		}

		public override DataRowVersion SourceVersion
		{
			get { return this._oleDbParameter.SourceVersion; }
			set { this._oleDbParameter.SourceVersion = value; }
		}

		public override object Value
		{
			get { return this._oleDbParameter.Value; }
			set { this._oleDbParameter.Value = value; }
		}

		// methods

		public override void ResetDbType ()
		{
			// Left to the OLE DB parameter, which then infers the type from Value again.
			this._oleDbParameter.ResetDbType ();
		}
	}
}
