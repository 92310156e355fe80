using System;

/// Attribute used with a property/field for automatically retrieving a screen/component/widget instance at runtime
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public class InjectLinkage : Attribute
{
    public InjectLinkage(string query = null, int ascendingSortOrder = 0, bool ignoreIfNotFound = false)
    {
        QueryString = query;
        Ordinal = ascendingSortOrder;
        IgnoreIfNotFound = ignoreIfNotFound;
    }

    public string QueryString { get; private set; }

    public int Ordinal { get; private set; }

    public bool IgnoreIfNotFound { get; set; }
}
