/*
 * Tracks a table of prizes loaded from a JSON file and hands out at most one per playthrough. The
 * constructor reads the file, or starts with an empty list if it is missing, and subscribes to
 * level-load and powerup-despawn events. CalculateNextPrize returns the first prize that has
 * become available and is not yet collected, and it sets the per-playthrough flag. That flag is
 * cleared when a level loads or a treasure-tile powerup despawns. CollectPrize marks the prize
 * collected and rewrites the whole table to the same path.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class PrizeSystem : ILbEventListener
{
    private readonly PrizeTable _prizeTable;
    private readonly string _prizeTuningJsonPath;

    public PrizeSystem(string prizeTuningJsonPath)
    {
        _prizeTuningJsonPath = prizeTuningJsonPath;

        if (File.Exists(_prizeTuningJsonPath))
        {
            using (var streamReader = new StreamReader(_prizeTuningJsonPath))
            {
                var file = streamReader.ReadToEnd();
                _prizeTable = JsonConvert.DeserializeObject<PrizeTable>(file);
            }
        }
        else
        {
            LbUtil.Warn("Can't find prize tuning data. Making empty data set.");
            // With an empty list, IsPrizeAvailable is false and CalculateNextPrize returns null. A
            // later Save would create the file at this path.
            _prizeTable = new PrizeTable { Prizes = new System.Collections.Generic.List<PrizeDefinition>() };
        }

        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.LoadLevel);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PowerupDespawned);
    }

    public bool IsPrizeAvailable
    {
        get
        {
            // This uses the same test as CalculateNextPrize but does not set the flag, so it can
            // be polled freely.
            return !HasPrizeBeenGivenOutThisPlaythrough &&
                   _prizeTable.Prizes.FirstOrDefault(prize => prize.AvailabilityBegin < DateTime.Now && !prize.HasBeenCollected) != null;
        }
    }

    private bool HasPrizeBeenGivenOutThisPlaythrough { get; set; }

    public PrizeDefinition CalculateNextPrize()
    {
        if (HasPrizeBeenGivenOutThisPlaythrough)
            return null;

        // Prizes are considered in file order. AvailabilityBegin must be strictly earlier than the
        // local current time.
        var prize = _prizeTable.Prizes.FirstOrDefault(p => p.AvailabilityBegin < DateTime.Now && !p.HasBeenCollected);

        if (prize != null)
        {
            HasPrizeBeenGivenOutThisPlaythrough = true;
        }

        return prize;
    }

    public void CollectPrize(PrizeDefinition prize)
    {
        if (prize == null)
            return;

        // The prize returned by CalculateNextPrize is the same object held in the table, so this
        // change is what Save writes out.
        prize.HasBeenCollected = true;

        Save();
    }

    public bool NotifyEvent(LbEventID id, LbEventData data)
    {
        if (id == LbEventID.LoadLevel)
        {
            HasPrizeBeenGivenOutThisPlaythrough = false;
        }
        else if (id == LbEventID.PowerupDespawned)
        {
            var powerup = data as EventPowerup;
            if (powerup.PowerupType() == Tile.Type.PwrUpTreasureTile)
            {
                // A despawned treasure-tile powerup allows another prize in the same playthrough.
                HasPrizeBeenGivenOutThisPlaythrough = false;
            }
        }

        return false;
    }

    private void Save()
    {
        using (var streamWriter = new StreamWriter(_prizeTuningJsonPath))
        {
            // Dates are written in ISO 8601 form so they can be read back by the constructor.
            streamWriter.Write(JsonConvert.SerializeObject(_prizeTable, Formatting.Indented, new IsoDateTimeConverter()));
        }
    }
}
