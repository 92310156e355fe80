using System.Collections.Generic;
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
}
