// Stand-in for Parse: names the stored class of a ParseObject subclass.
using System;

namespace Parse
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ParseClassNameAttribute : Attribute
	{
		public ParseClassNameAttribute(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
	}
}
