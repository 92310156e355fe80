/*
 * Describes one prize entry loaded from JSON: which prize it is, when it becomes available, and
 * whether it has been collected.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class PrizeDefinition
{
    public enum PrizeType
    {
        Xbox,
        GoPro,
        Jawbone,
        Tshirt
    }

    public PrizeDefinition()
    {
    }

    public DateTime AvailabilityBegin { get; set; }

    public bool HasBeenCollected { get; set; }

    /// <summary>
    /// The enum is read and written by name instead of by number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public PrizeType Prize { get; set; }
}
