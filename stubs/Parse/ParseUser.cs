// Stand-in for Parse: ParseUser. Signing in is a service that is not rebuilt, so LogInAsync always refuses.
using System;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return Task.FromException<ParseUser>(new InvalidOperationException("Parse sign-in is not available offline."));
		}
	}
}
