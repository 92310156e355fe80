using UnityEngine;

/// Widget attached to a UI Prefab that provides visual I/O
public class WidgetBase : MonoBehaviour
{
    #region Public Properties

    /// Is this widget modal? By default no.
    public virtual bool IsModal
    {
        get { return false; }
    }

    #endregion

    #region Unity Overrides

    protected virtual void Awake ()
    {
        UIUtil.InjectLinkages(this);
    }

    #endregion

    #region Methods

    /// Use this instead of anything else to activate this widget and put it in queue to display if necessary
    /// Automatically handles modal window check
    public virtual void Show()
    {
        // Register back button handling
        if (this is IBackButtonResponder)
        {
            MonoSingleton<UIController>.Instance.PushBackResponder(this as IBackButtonResponder);
        }

        if (null != MonoSingleton<UIController>.Instance.CurrentScreen && IsModal)
        {
            MonoSingleton<UIController>.Instance.CurrentScreen.OnModalOpened();
        }

        UIUtil.FixButtonAnimationState(this.gameObject);
        this.gameObject.SetActive(true);
    }

    /// Use this instead of anything else to set this widget invisible
    /// Automatically handles modal window check
    public virtual void Hide()
    {
        // Unregister back button handling
        if (this is IBackButtonResponder)
        {
            MonoSingleton<UIController>.Instance.PopBackResponder(this as IBackButtonResponder);
        }

        if (null != MonoSingleton<UIController>.Instance.CurrentScreen && IsModal)
        {
            MonoSingleton<UIController>.Instance.CurrentScreen.OnModalClosed();
        }

        this.gameObject.SetActive(false);
    }

    #endregion
}
