/*
 * Keeps FoxParameter objects in a list whose index is their binding position, and FoxCommand
 * enumerates it in that order at each execute. Members taking an object cast it to FoxParameter,
 * so adding, inserting or removing another kind of object throws InvalidCastException. IndexOf and
 * Contains instead give -1 or false for such an object. Name lookups take the first parameter
 * whose ParameterName is equal by ordinal, case-sensitive comparison.
 */
namespace Microsoft.Data.FoxClient
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;

	/// <summary>
	/// The parameters of a <see cref="FoxCommand"/>. They bind by position: the order of the
	/// collection is the order of the ? marks, and their names are only for finding them here.
	/// </summary>
	public class FoxParameterCollection : DbParameterCollection
	{
		private List<FoxParameter> _foxParameters = new List<FoxParameter> ();

		// properties
		public override int Count
		{
			get { return this._foxParameters.Count; }
		}

		public override object SyncRoot
		{
			get { return ( (ICollection) this._foxParameters ).SyncRoot; }
		}

		// methods

		public override int Add ( object value )
		{
			this._foxParameters.Add ( (FoxParameter) value );
			// Returns the new position: the first Add gives 0 and the second gives 1, matching the
			// first and second ?.
			return this._foxParameters.Count - 1;
		}

		public override void AddRange ( Array values )
		{
			foreach ( object value in values )
			{
				Add ( value );
			}
		}

		public override void Clear ()
		{
			this._foxParameters.Clear ();
		}

		public override bool Contains ( object value )
		{
			return IndexOf ( value ) != -1;
		}

		public override bool Contains ( string value )
		{
			return IndexOf ( value ) != -1;
		}

		public override void CopyTo ( Array array, int index )
		{
			( (ICollection) this._foxParameters ).CopyTo ( array, index );
		}

		public override IEnumerator GetEnumerator ()
		{
			return this._foxParameters.GetEnumerator ();
		}

		protected override DbParameter GetParameter ( int index )
		{
			return this._foxParameters[ index ];
		}

		protected override DbParameter GetParameter ( string parameterName )
		{
			// An unknown name gives index -1, which the list indexer rejects with
			// ArgumentOutOfRangeException; RemoveAt and SetParameter by name do the same.
			return this._foxParameters[ IndexOf ( parameterName ) ];
		}

		public override int IndexOf ( object value )
		{
			return this._foxParameters.IndexOf ( value as FoxParameter );
		}

		public override int IndexOf ( string parameterName )
		{
			return this._foxParameters.FindIndex ( foxParameter => foxParameter.ParameterName == parameterName );
		}

		public override void Insert ( int index, object value )
		{
			// Inserting moves later parameters to later ? marks: inserting c at 0 into [a, b]
			// makes a bind to the second ?.
			this._foxParameters.Insert ( index, (FoxParameter) value );
		}

		public override void Remove ( object value )
		{
			this._foxParameters.Remove ( (FoxParameter) value );
		}

		public override void RemoveAt ( int index )
		{
			this._foxParameters.RemoveAt ( index );
		}

		public override void RemoveAt ( string parameterName )
		{
			RemoveAt ( IndexOf ( parameterName ) );
		}

		protected override void SetParameter ( int index, DbParameter value )
		{
			this._foxParameters[ index ] = (FoxParameter) value;
		}

		protected override void SetParameter ( string parameterName, DbParameter value )
		{
			SetParameter ( IndexOf ( parameterName ), value );
		}
	}
}
