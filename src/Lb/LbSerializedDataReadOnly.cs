// Marks a field that the level data table fills but the level editor does not change.
[System.AttributeUsage(System.AttributeTargets.Field)]
public class LbSerializedDataReadOnly : System.Attribute
{
}
