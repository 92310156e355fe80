/*
 * Level-loading state, where all the work happens in OnStateEnter. It starts the total level-start
 * timer, which Playing logs, and loads level data according to the current scene type. It then
 * forces the first starter tool to melee, recalculates the screen ratio, and initializes level
 * data and the board. Finally it queues CtrlGotoInitPlay.
 */
using UnityEngine;

public class GameControlStatePrePlay : GameControlStateBase
{
    public GameControlStatePrePlay()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data) 
    {
        LbCodeTimer.Begin("Total Level Start Time");
        LbCodeTimer.Begin("GameControlStatePrePlay");

        int loadLevelNumber = LevelData.Instance.LevelAssetNumberForCurrentProgression;

        switch (AppConfig.Instance.GetCurrentSceneType())
        {
            case Game.SceneType.Dev:
                // In the Dev scene the level comes from LevelData.level instead of progression;
                // the editor reads the TMX map, while builds read the level asset.
                if (Application.isEditor)
                {
                    LevelData.LoadLevelTMXMap(LevelData.Instance.level, LevelData.Instance);
                }
                else
                {
                    LevelData.LoadLevelAsset(LevelData.Instance.level, LevelData.Instance);
                }
                break;

            case Game.SceneType.Demo:
                LevelData.LoadLevelAsset(loadLevelNumber, LevelData.Instance);
                break;

            // The title screen loads no level, but initialization below still runs.
            case Game.SceneType.TitleScreen:
                break;

            default:
                // Other scenes load the progression's asset only if it exists; otherwise
                // initialization runs on LevelData as it stands.
                if (LevelData.LevelAssetExists(loadLevelNumber))
                {
                    LevelData.LoadLevelAsset(loadLevelNumber, LevelData.Instance);
                }
                break;
        }

        LevelData.Instance.maStarterTool[0] = Game.ActorAbilityType.Melee;

        GameControl.Instance.CalculateScreenRatio();
        LevelData.Instance.InitForLevel();
        GameControl.Board().InitForLevel();

        QueueInternalEvent(LbEventID.CtrlGotoInitPlay, null);

        LbCodeTimer.EndLogResult("GameControlStatePrePlay");
    }
  
    public override void OnStateUpdate()
    {
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
    }
}
