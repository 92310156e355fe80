// One scene of the app: its name and its type (a Game.SceneType value).
[System.Serializable]
public class LbSceneEntry
{
	public int sceneType;
	public string sceneName;
}
