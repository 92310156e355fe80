// Stand-in for Parse: ParseQuery<T>, run over the local store (see ParseObject); it sorts and limits for real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject, new()
	{
		readonly string mOrderKey;
		readonly int mLimit;

		public ParseQuery() : this(null, -1)
		{
		}

		ParseQuery(string orderKey, int limit)
		{
			mOrderKey = orderKey;
			mLimit = limit;
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			return new ParseQuery<T>(key, mLimit);
		}

		public ParseQuery<T> Limit(int count)
		{
			return new ParseQuery<T>(mOrderKey, count);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			JArray list = ParseObject.LoadStore()[ParseObject.ClassNameOf(typeof(T))] as JArray;
			IEnumerable<JObject> rows = list != null ? list.Cast<JObject>() : Enumerable.Empty<JObject>();
			if (mOrderKey != null)
			{
				rows = rows.OrderByDescending(r => r[mOrderKey], Comparer<JToken>.Create(Compare));
			}
			if (mLimit >= 0)
			{
				rows = rows.Take(mLimit);
			}
			List<T> result = rows.Select(r => new T { mData = r }).ToList();
			return Task.FromResult<IEnumerable<T>>(result);
		}

		// Missing values sort lowest; numbers by value, anything else as text.
		static int Compare(JToken a, JToken b)
		{
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (a.Type == JTokenType.Integer || a.Type == JTokenType.Float)
			{
				return ((double)a).CompareTo((double)b);
			}
			return string.CompareOrdinal(a.ToString(), b.ToString());
		}
	}
}
