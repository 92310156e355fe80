/// <summary>
/// Describes one spawn wave's counts and timers and serializes them by hand through ISerializable.
/// The SerializationInfo constructor reads each field by name, and GetObjectData writes the same
/// names back. A name added, removed or renamed in one method has to change in the other to keep
/// round trips intact.
/// </summary>
[System.Serializable]
public class SpawnWaveDesc : System.Runtime.Serialization.ISerializable
{
    public int mWaveCountTotal;

    public float mSpawnTimer;
    public int mCountPerSpawnMin;
    public int mCountPerSpawnMax;
    public int mIncCountPerSpawnAfterXSpawns;

    public float mSpawnTimerWaveCooldown;

    public Game.SpawnerID mActiveSpawnerIDs;
    //--- constructor
    public SpawnWaveDesc(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // All reads share one try block, so the first missing name ends reading. Earlier fields
        // keep their values and later ones stay 0. For example, if mCountPerSpawnMax is absent, it
        // and every field after it are 0.
        try
        {
            mWaveCountTotal = info.GetInt32("mWaveCountTotal");

            mSpawnTimer = info.GetSingle("mSpawnTimer");
            mCountPerSpawnMin = info.GetInt32("mCountPerSpawnMin");
            mCountPerSpawnMax = info.GetInt32("mCountPerSpawnMax");
            mIncCountPerSpawnAfterXSpawns = info.GetInt32("mIncCountPerSpawnAfterXSpawns");

            mSpawnTimerWaveCooldown = info.GetSingle("mSpawnTimerWaveCooldown");

            // The value is read as an Int32 and cast, so any integer is accepted, even one that no
            // named SpawnerID member matches.
            mActiveSpawnerIDs = (Game.SpawnerID)info.GetInt32("mActiveSpawnerIDs");
        }
        catch (System.Runtime.Serialization.SerializationException) {}
    }
    //--- special serialization for custom/manual serialization...
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("mWaveCountTotal", mWaveCountTotal);

        info.AddValue("mSpawnTimer", mSpawnTimer);
        info.AddValue("mCountPerSpawnMin", mCountPerSpawnMin);
        info.AddValue("mCountPerSpawnMax", mCountPerSpawnMax);
        info.AddValue("mIncCountPerSpawnAfterXSpawns", mIncCountPerSpawnAfterXSpawns);

        info.AddValue("mSpawnTimerWaveCooldown", mSpawnTimerWaveCooldown);

        info.AddValue("mActiveSpawnerIDs", mActiveSpawnerIDs);
    }
}
