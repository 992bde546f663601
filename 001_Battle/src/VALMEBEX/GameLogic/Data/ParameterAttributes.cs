/*
 * Attributes for properties of data records. Attributes carry no behaviour of their own, so any
 * effect comes from code that reads them by reflection.
 */
using System;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Has no members, so its presence on a property is the whole information.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class CompositePrimaryKeyAttribute : System.Attribute
	{
		public CompositePrimaryKeyAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class LocaleTextAttribute : System.Attribute
	{
		public LocaleTextAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class LocaleTextDescAttribute : System.Attribute
	{
		/// <summary>
		/// Stores the source column name given where the attribute is applied.
		/// </summary>
		public LocaleTextDescAttribute(string sourceColumnName)
		{
			this.SourceColumnName = sourceColumnName;
		}

		public string SourceColumnName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class CSVDelimiterAttribute : System.Attribute
	{
		public CSVDelimiterAttribute()
		{
			// Without an argument the delimiter is a comma.
			this.Delimiter = ",";
		}

		public CSVDelimiterAttribute(string delimiter)
		{
			this.Delimiter = delimiter;
		}

		public string Delimiter { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class SQLiteDataTypeAttribute : System.Attribute
	{
		public SQLiteDataTypeAttribute()
		{
			// Without an argument the data type is int.
			this.DataType = typeof(int);
		}

		public SQLiteDataTypeAttribute(Type type)
		{
			this.DataType = type;
		}

		public Type DataType { get; set; }
	}
}
