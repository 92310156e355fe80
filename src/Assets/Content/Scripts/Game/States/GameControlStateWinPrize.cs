/*
 * Entering the win-prize state collects the current prize from the objectives and opens the
 * got-prize popup showing it.
 */
using UnityEngine;

public class GameControlStateWinPrize : GameControlStateBase
{
    public GameControlStateWinPrize()
    {
    }

    #region LbState overrides

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        PrizeDefinition prize;
        GameControl.Objectives().CollectCurrentPrize(out prize);
        UIController.Instance.GetWidget<GotPrizeWidget>().OpenPopup(prize);
    }
    #endregion
}
