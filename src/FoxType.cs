namespace Microsoft.Data.FoxClient
{
	using System;

	/// <summary>
	/// Data types supported natively in Fox data manager.
	/// </summary>
	public enum FoxType {
		/// <summary>
		/// Blob data type is 4 bytes plus X number of bytes, where X represents the length of the memo data.
		/// </summary>
		Blob,

		/// <summary>
		/// Character string. Character size is the actual number of bytes in the field.
		/// </summary>
		Character,

		/// <summary>
		/// Currency is a value that represents dollars and cents, stored as a number
		/// without the dollar sign ($) and decimal portion of the value. The maximum 
		/// value for this field differs from the maximum value for the Numeric data type.
		/// </summary>
		Currency, 

		/// <summary>
		/// Date is an 8-digit Character value in YYYYMMDD format.
		/// </summary>
		Date, 

		/// <summary>
		/// DateTime is an 8-byte binary value composed of two groups of four bytes each. The 
		/// first part is a 4-byte group containing the number of days since 01/01/4713 B.C.; 
		/// the second part is a 4-byte group containing the number of milliseconds from midnight.
		/// </summary>
		DateTime, 

		/// <summary>
		/// Character string representing a true or false value. 
		/// </summary>
		Logical,

		/// <summary>
		/// Numeric value is a numeric digit from 0 through 9 without decimal digits. 
		/// </summary>
		Numeric, 

		/// <summary>
		/// Varbinary data type is a 1 to 2147483647 length byte array field without internationalization. 
		/// This binary data type can store any value.
		/// </summary>
		Varbinary,

		/// <summary>
		/// Provides a convenient and compatible way of sharing data between the Microsoft .NET common language 
		/// runtime (CLR) and native (non-CLR) clients. The Microsoft .NET CLR Variant data type contains two parts: 
		/// a set of pre-defined Classes designed for fast access to common .NET data-types, and overloaded conversion 
		/// functions to easily convert between Classes and .NET simple values and intrinsic data-types.
		/// </summary>
		Variant,	
		
		/// <summary>
		/// Double is an eight-byte value that represents a numeric digit from 0 through 9 with or without 
		/// decimal digits. The maximum value of doubles differs from the maximum value of numeric. 
		/// </summary>
		Double,

		/// <summary>
		/// Float is an eight-byte value that represents a numeric digit from 0 through 9 with, 
		/// or without, decimal digits. 
		/// </summary>
		Float, 

		/// <summary>
		/// General data type is used to store Microsoft OLE (object linking and embedding) objects. 
		/// Examples include bound OLE controls, pictures, and objects created by OLE-enabled applications.
		/// </summary>
		General, 

		/// <summary>
		/// Integer for bit manipulation.
		/// </summary>
		Integer, 

		/// <summary>
		/// “auto incrementing” integer.
		/// </summary>
		AutoIncInteger, 

		/// <summary>
		/// Use the memo data type for Fox Pro programming.
		/// </summary>
		Memo, 

		/// <summary>
		/// The binary memo data type is used for internationalized double-byte character support.
		/// Use the memo data type for Fox Pro programming.
		/// </summary>
		BinaryMemo, 

		/// <summary>
		/// Varchar string. Do not exceed 255 characters 
		/// </summary>
		Varchar, 

		/// <summary>
		/// Do not exceed 255 characters 
		/// </summary>
		BinaryVarchar 
	}
}
