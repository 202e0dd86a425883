namespace Microsoft.Data.FoxClient {
	using System;
	using System.Globalization;
	using System.Data;
	using System.Data.Common;

	/// <summary>
	///This class is used to generate various kinds of commands.
	/// </summary>
	public class FoxCommandBuilder : DbCommandBuilder {
		/// <summary>
		///Gets or sets the character to use to left quote an identifier.
		/// </summary>
		public override string QuotePrefix {
			// The getter always returns a backtick whatever was stored, and the setter accepts
			// nothing else, so generated commands always quote names with backticks.
			get {
				return "`";
			}
			// Any other value throws FoxException before base.QuotePrefix is set, so the stored
			// prefix never differs from the one the getter reports.
			set {
				//Check the incoming values
				if( value != "`" ) 
				{
					throw new FoxException( Microsoft.Data.FoxClient.Properties.Resources.FoxCommandBuilder_InvalidQuotePrefix );
				}

				base.QuotePrefix = value;
			}
		}
		
		/// <summary>
		///Gets or sets the character to use to right quote an identifier.
		/// </summary>
		public override string QuoteSuffix {
			get {
				return "`";
			}
			// Same rule as QuotePrefix: only a backtick is accepted for the suffix.
			set {
				//Check the incoming values
				if( value != "`" ) 
				{
					throw new FoxException( Microsoft.Data.FoxClient.Properties.Resources.FoxCommandBuilder_InvalidQuoteSuffix );
				}

				base.QuoteSuffix = value;
			}
		}

		/// <summary>
		///Returns the full quoted version of the identifier.
		/// </summary>
		/// <returns>The quoted identifier, with embedded quotes properly escaped.</returns>
		/// <param name="unquotedIdentifier">The string representing the unquoted identifier.</param>
		public override string QuoteIdentifier( string unquotedIdentifier ) {
			// A name already wrapped in backticks is returned as it is, without escaping; a lone
			// backtick also counts as wrapped here.
			if( ( unquotedIdentifier.StartsWith( "`" ) && unquotedIdentifier.EndsWith( "`" ) ) ) 
			{
				return unquotedIdentifier;
			} 
			else
			{
        // Embedded backticks are doubled, so a`b becomes `a``b`.
        return QuotePrefix + unquotedIdentifier.Replace( QuoteSuffix, QuoteSuffix + QuoteSuffix ) + QuoteSuffix;
			}
		}

		/// <summary>
		///Returns the unquoted version of the identifier.
		/// </summary>
		/// <returns>The unquoted version of the identifier, with embedded quotes properly unescaped.</returns>
		/// <param name="quotedIdentifier">The string representing the quoted identifier.</param>
		public override string UnquoteIdentifier( string quotedIdentifier ) {
			// The length test keeps a lone backtick away from Substring, where a length of -1
			// would throw; such a string is returned as it is.
			if( ( quotedIdentifier.StartsWith( "`" ) && quotedIdentifier.EndsWith( "`" ) ) 
				&& quotedIdentifier.Length > 1 ) 
			{
				// Strips the outer pair and halves doubled backticks, so `a``b` becomes a`b.
				return quotedIdentifier.Substring( 1, quotedIdentifier.Length - 2).Replace( "``", "`" );
			} 
			else
			{
				return quotedIdentifier;
			}
		}

		/// <summary>
		///Applies provider-specific parameter information; no extra
		///information is applied by this provider.
		/// </summary>
		/// <param name="parameter">
		///The <see cref="System.Data.Common.DbParameter"/> for
		///which to apply the parameter information.
		/// </param>
		/// <param name="row">
		///The <see cref="System.Data.DataRow"/> to use to apply the
		///parameter information.
		/// </param>
		/// <param name="statementType">
		///The <see cref="System.Data.StatementType"/> for
		///the returned command.
		/// </param>
		/// <param name="whereClause">
		///Flag indicating how the parameter name
		///is used in the WHERE clause of the insert, update, or delete
		///command.
		/// </param>
		protected override void ApplyParameterInfo( DbParameter parameter, DataRow row, StatementType statementType, bool whereClause ) {}
		
		/// <summary>
		///Returns the schema table for the <see cref="System.Data.Common.DbCommand"/> that would return the select-statement results.
		/// </summary>
		/// <returns>
		///Returns the schema table for the <see cref="System.Data.Common.DbCommand"/> that would
		///return the select-statement results.
		/// </returns>
		/// <param name="sourceCommand">The <see cref="System.Data.Common.DbCommand"/> from which
		///to get the select-statement.
		/// </param>
		protected override DataTable GetSchemaTable( DbCommand sourceCommand ) {
			FoxCommand command = sourceCommand as FoxCommand;		
			// SchemaOnly returns column metadata without rows, and KeyInfo adds the key columns
			// that WHERE clauses of generated updates and deletes rely on. The reader is disposed
			// once the schema table has been returned.
			using( FoxDataReader dr = command.ExecuteReader( CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo ) )
			{
				return dr.GetSchemaTable();
			}
		}

		/// <summary>
		///Gets the name of the specified parameter, given the ordinal
		///position of the parameter.
		/// </summary>
		/// <returns>The name of the parameter.</returns>
		/// <param name="parameterOrdinal">
		///The zero-based ordinal position of the parameter for
		///which to retrieve the name.
		/// </param>
		protected override string GetParameterName( int parameterOrdinal ) {
			// Names run p0, p1, p2 in ordinal order; the invariant culture keeps the digits plain
			// under any current culture.
			return "p" + parameterOrdinal.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		///Returns the name of the specified parameter unchanged.
		/// </summary>
		/// <returns>The name of the parameter.</returns>
		/// <param name="parameterName">
		///The unquoted parameter name to format.
		/// </param>
		protected override string GetParameterName( string parameterName ) {
			return parameterName;
		}

		/// <summary>
		///Returns the placeholder for the parameter in the associated
		///SQL statement.
		/// </summary>
		/// <returns>
		///Returns the placeholder for the parameter in the associated
		///SQL statement.
		/// </returns>
		/// <param name="parameterOrdinal">
		///The number to be included as part of
		///the parameter's name.
		/// </param>
		protected override string GetParameterPlaceholder( int parameterOrdinal ) {
			// Every placeholder is the positional ? marker, so parameters bind by their order in
			// the collection, not by their names.
			return "?";
		}
		
		/// <summary>
		///Registers the RowUpdating event handler.
		/// </summary>
		/// <param name="adapter">The <see cref="System.Data.Common.DbDataAdapter"/> to be used for the update.</param>
		protected override void SetRowUpdatingHandler( DbDataAdapter adapter ) {
			// Be aware that in the event that the user has called RefreshSchema() to acquire
	    // new command builder for the same data adapter, the RowUpdating event needs to
	    // be deregistered from the old builder and registered to the new builder.
	    if ( adapter == base.DataAdapter ) 
				((FoxDataAdapter)adapter).RowUpdating -= new FoxRowUpdatingEventHandler( FoxRowUpdatingHandler );
			else
				((FoxDataAdapter)adapter).RowUpdating += new FoxRowUpdatingEventHandler( FoxRowUpdatingHandler );
		}

		/// <summary>
		/// Passes the typed Fox event on to the base RowUpdatingHandler, which supplies the
		/// generated command for the row being updated.
		/// </summary>
		private void FoxRowUpdatingHandler( object sender, FoxRowUpdatingEventArgs ruevent )
		{
			RowUpdatingHandler( ruevent );
		}
	}
}
