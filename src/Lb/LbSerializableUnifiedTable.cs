using Newtonsoft.Json.Linq;

// A data table as stored: one JSON object whose keys are the names of the [LbSerializedData] fields it fills.
public class LbSerializableUnifiedTable
{
	public JObject mTable;

	public LbSerializableUnifiedTable( string json )
	{
		mTable = JObject.Parse( json );
	}
}
