/*
 * Holds the per-level summary table, read from JSON through Newtonsoft attributes that map short
 * keys onto descriptive properties. Levels are looked up either by a 1-based level number, which
 * is a position in the list, or by tutorial name, which returns that entry's stored LevelNumber.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class LevelDigest
{
    public LevelDigest()
    {
        Digest = new List<LevelDigestData>();
    }

    public List<LevelDigestData> Digest { get; set; }

    public LevelDigestData GetDigestForLevelNumber(int levelNumber)
    {
        // Level 1 maps to Digest[0]. Zero, negative numbers or numbers past Count return null. For
        // example, with 3 entries, level 4 returns null.
        if (levelNumber <= 0 || Digest.Count < levelNumber)    //LevelNumber is the 1-Index-Based array
        {
            return null;
        }
        return Digest[levelNumber - 1];
    }

    public int GetLevelNumberForTutorialName(string tutorialName)
    {
        // Returns the first entry whose Tutorial equals the name exactly. A null name matches
        // entries that have no tutorial set.
        var data = Digest.Where(level => level.Tutorial == tutorialName).FirstOrDefault();

        // A result of 0 means no match, and GetDigestForLevelNumber rejects 0. The returned number
        // is the entry's LevelNumber field, not its position in the list.
        return data == null ? 0 : data.LevelNumber;
    }
}

public class LevelDigestData
{
    public LevelDigestData () {}

    /// <summary>
    /// The JSON uses these short keys, so changing a key stops existing data from filling this
    /// property.
    /// </summary>
    [JsonProperty("ln")]
    public int LevelNumber { get; set; }

    [JsonProperty("s1")]
    public int ScoreForOneStar { get; set; }

    [JsonProperty("s2")]
    public int ScoreForTwoStars { get; set; }

    [JsonProperty("s3")]
    public int ScoreForThreeStars { get; set; }

    /// <summary>
    /// StringEnumConverter reads and writes the enum member's name, so renaming a Game.Mode member
    /// changes the data format.
    /// </summary>
    [JsonProperty("m"), JsonConverter(typeof(StringEnumConverter))]
    public Game.Mode GameMode { get; set; }

    [JsonProperty("gmg"), JsonConverter(typeof(StringEnumConverter))]
    public Game.GoalType GameGoals { get; set; }

    [JsonProperty("gmm"), JsonConverter(typeof(StringEnumConverter))]
    public Game.Mechanics GameMechanics { get; set; }
	
    [JsonProperty("lvlt")]
    public string LevelTitle { get; set; }

    [JsonProperty("lvlv")]
    public float LevelVersion { get; set; }

    [JsonProperty("t1"), JsonConverter(typeof(StringEnumConverter))]
    public Game.ActorAbilityType ToolOne { get; set; }

    [JsonProperty("t2"), JsonConverter(typeof(StringEnumConverter))]
    public Game.ActorAbilityType ToolTwo { get; set; }

    [JsonProperty("t3"), JsonConverter(typeof(StringEnumConverter))]
    public Game.ActorAbilityType ToolThree { get; set; }
    
    [JsonProperty("inCut")]
    public int IntroCutsceneIndex { get; set; }

    [JsonProperty("tut")]
    public string Tutorial { get; set; }

    [JsonProperty("fboid")]
    public string FacebookObjectID { get; set; }
}
