/*
 * Checks two parts of data loading. DataManager.Get with a {TuningData} path returns the file's
 * raw text for string and parses it as JSON for other types. TuningBag reads and writes floats
 * with a dot decimal whatever the current culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

public class DataManagerTests
{
	class TuningDataManager : DataManager
	{
		public TuningDataManager() : base(null)
		{
		}
	}

	[Fact]
	public void GetGivesRawTextForStringAndJsonObjectsOtherwise()
	{
		Directory.CreateDirectory(DataManager.TuningDataPath);
		string path = DataManager.TuningDataPath + "/DataManagerTest.json";
		File.WriteAllText(path, "[\"a\", \"b\"]");
		try
		{
			DataManager data = new TuningDataManager();
			Assert.Equal("[\"a\", \"b\"]", data.Get<string>("{TuningData}/DataManagerTest.json").Value);
			Assert.Equal(new List<string> { "a", "b" }, data.Get<List<string>>("{TuningData}/DataManagerTest.json").Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void TuningFloatsReadAndWriteTheSameUnderACommaDecimalLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes 2.25 as "2,25", so the checks below show that the bag parses and formats
		// independently of culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			TuningBag bag = new TuningBag("{\"Version\": 1, \"Bag\": {\"speed\": \"1.5\"}}");
			Assert.Equal(1.5f, bag.GetFloat("speed"));
			bag.SetFloat("speed", 2.25f);
			Assert.Equal("2.25", bag.GetString("speed"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
