// Marks a field that the level data table fills (LbResource.UnmarshallData).
[System.AttributeUsage(System.AttributeTargets.Field)]
public class LbSerializedData : System.Attribute
{
}
