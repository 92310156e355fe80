/*
 * Holds the scene entries as given and finds one by name with a linear scan. The first entry with
 * that name wins, and an unknown name gives null.
 */
using System.Collections;
using System.Collections.Generic;

// The app's scene list; T is the enum of scene types.
public class LbSceneManifest<T> : IEnumerable<LbSceneEntry>
{
	private LbSceneEntry[] mEntries;

	public LbSceneManifest( LbSceneEntry[] entries )
	{
		mEntries = entries;
	}

	public LbSceneEntry GetSceneEntryByName( string sceneName )
	{
		foreach( LbSceneEntry entry in mEntries ) {
			if( entry.sceneName == sceneName ) {
				return( entry );
			}
		}

		return( null );
	}

	public IEnumerator<LbSceneEntry> GetEnumerator()
	{
		return( ((IEnumerable<LbSceneEntry>)mEntries).GetEnumerator() );
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return( GetEnumerator() );
	}
}
