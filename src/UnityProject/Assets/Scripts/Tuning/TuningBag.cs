/*
 * Stores tuning values as strings in a versioned dictionary that is read from and saved back to
 * JSON. Typed getters parse on read, and a missing key yields an empty string or zero.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;


public class TuningBag
{
	//for JSON serialization
	private class BagData
	{
		public int Version { get; set; }

		private Dictionary<string,string> _backingDictionary = new Dictionary<string, string>();
		public Dictionary<string,string> Bag {
			get { return _backingDictionary; }
			set { _backingDictionary = value;}
		}
	}

	private readonly BagData _bag;

	/// <summary>
	/// Null or empty text gives an empty bag with Version 0 instead of a parse.
	/// </summary>
	public TuningBag(string rawBagContents)
	{
		if (string.IsNullOrEmpty(rawBagContents))
		{
			_bag = new BagData();
		}
		else
		{
			_bag = JsonConvert.DeserializeObject<BagData>(rawBagContents);
		}
	}

	public bool ContainsKey(string key)
	{
		return _bag.Bag.ContainsKey(key);
	}

	public string GetString(string key)
	{
		return _bag.Bag.ContainsKey(key) ? _bag.Bag[key] : string.Empty;
	}

	public void SetString(string key, string value)
	{
		_bag.Bag[key] = value;
	}

	public int GetInt(string key)
	{
		// Text under the key that is not a valid int makes int.Parse throw.
		return _bag.Bag.ContainsKey(key) ? int.Parse(_bag.Bag[key]) : 0;
	}

	public void SetInt(string key, int value)
	{
		_bag.Bag[key] = value.ToString();
	}

	public float GetFloat(string key)
	{
		// Both float methods use the invariant culture, so "1.5" is written and read the same way
		// on every machine.
		return _bag.Bag.ContainsKey(key) ? float.Parse(_bag.Bag[key], CultureInfo.InvariantCulture) : 0;
	}

	public void SetFloat(string key, float value)
	{
		_bag.Bag[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// StreamWriter replaces any existing file at the path with the indented JSON of the version
	/// and the dictionary.
	/// </summary>
	public void SaveBagToDisk(string filePath)
	{
		using (var streamWriter = new StreamWriter(filePath))
		{
			streamWriter.Write(JsonConvert.SerializeObject(_bag, Formatting.Indented));
		}
	}
}
