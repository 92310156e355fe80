/*
 * Defines a Parse cloud object holding a player name and an integer score, each stored under a
 * field of the same name.
 */
using Parse;

[ParseClassName("SimpleLeaderboardEntry")]
public class SimpleLeaderboardEntry : ParseObject
{
    /// <summary>
    /// Parse subclasses need a public parameterless constructor so the SDK can create instances.
    /// </summary>
    public SimpleLeaderboardEntry()
    {
    }

    [ParseFieldName("Name")]
    public string Name
    {
        get { return GetProperty<string>("Name"); }
        set { SetProperty(value, "Name"); }
    }

    [ParseFieldName("Score")]
    public int Score
    {
        get { return GetProperty<int>("Score"); }
        set { SetProperty(value, "Score"); }
    }
}
