/*
 * Fetches the ten highest-scoring Parse leaderboard entries when constructed or refreshed.
 * LeaderboardEntries is null and IsReady false until the query completes, so callers poll IsReady.
 */
using System.Collections.Generic;
using System.Linq;
using Parse;

public class SimpleLeaderboard
{
    public SimpleLeaderboard()
    {
        UpdateLeaderboard();
    }

    public List<SimpleLeaderboardEntry> LeaderboardEntries { get; private set; }

    public bool IsReady { get; private set; }

    public void UpdateLeaderboard()
    {
        LeaderboardEntries = null;
        IsReady = false;

        var query = new ParseQuery<SimpleLeaderboardEntry>().OrderByDescending("Score").Limit(10);

        query.FindAsync().ContinueWith(t =>
        {
            // A failed query returns early, leaving IsReady false and the entries null until
            // UpdateLeaderboard is called again.
            if (t.IsFaulted) { return; }
            LeaderboardEntries = t.Result.ToList();
            IsReady = true;
        });
    }

    public System.Threading.Tasks.Task AddEntry(SimpleLeaderboardEntry lbEntry)
    {
        return lbEntry.SaveAsync();
    }
}
