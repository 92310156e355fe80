// Stand-in for Parse: names the stored field of a ParseObject subclass's property.
using System;

namespace Parse
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ParseFieldNameAttribute : Attribute
	{
		public ParseFieldNameAttribute(string fieldName)
		{
			FieldName = fieldName;
		}

		public string FieldName { get; private set; }
	}
}
