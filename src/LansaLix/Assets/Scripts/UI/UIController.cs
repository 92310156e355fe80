/*
 * Persistent singleton that owns the game's NGUI layer. Awake discards any second instance, fills
 * the injected panel fields and shows a load screen. Start waits for the data manager, then
 * instantiates every screen and HUD prefab inactive under the main panel and subscribes to the
 * start-play event. Screens sit on a stack of (screen, context) pairs, and GoToScreen and GoBack
 * switch them in coroutines behind a black fade, with IsScreenTransitioning dropping requests that
 * arrive mid-switch. Escape is routed to the top of a separate back-responder stack, and shared
 * widgets are created the first time they are asked for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIController : MonoSingleton<UIController>, ILbEventListener
{
    #region Inspector Properties

    /// <summary>
    /// Each prefab is instantiated once in Start. Lookups by type take the first instance whose
    /// component is a T, so list order decides between two of the same type.
    /// </summary>
    [SerializeField] private GameObject[] ScreenPrefabs;
    [SerializeField] private GameObject[] HudPrefabs;
    [SerializeField] private GameObject[] SharedWidgetPrefabs;
    [SerializeField] private GameObject LoadScreenPrefab;

    [SerializeField] private BoardPanelWidget _boardPanelPrefab;

    [SerializeField] private MeshRenderer _faderRenderer;

    /// <summary>
    /// Filled by UIUtil.InjectLinkages in Awake, so they are unset until then.
    /// </summary>
    [InjectLinkage("Panel")] private UIPanel _mainPanel;
    [InjectLinkage("BoardPanel")] private UIPanel _boardPanel;

    #endregion

    #region Fields

    private LoadScreen _loadScreen;
    
    private readonly List<BoardPanelWidget> _instantiatedHudBoardPanels = new List<BoardPanelWidget>();

    private List<ScreenBase> _screens = new List<ScreenBase>();
    /// <summary>
    /// Each entry keeps the context its screen was entered with, so going back re-enters the
    /// revealed screen with that same context. The same screen object can appear more than once.
    /// </summary>
    private readonly Stack<Pair<ScreenBase, ScreenContext>> _screenStack = new Stack<Pair<ScreenBase, ScreenContext>>();

    /// <summary>
    /// Only the top responder hears Escape, so entries must be popped in reverse order of pushing.
    /// </summary>
    private readonly Stack<IBackButtonResponder> _backButtonResponderStack = new Stack<IBackButtonResponder>();

    // Huds
    private List<WidgetBase> _huds = new List<WidgetBase>();

    // Widgets
    private List<WidgetBase> _widgets = new List<WidgetBase>();

    /// <summary>
    /// Holds only groups set through SetButtonGroupEnabled; groups never set read as enabled.
    /// </summary>
    private Dictionary<string, bool> _isButtonGroupEnabledDictionary = new Dictionary<string, bool>();

    #endregion

    #region Properties
    
    public ScreenBase CurrentScreen
    {
        get { return _screenStack.Count == 0 ? null : _screenStack.Peek().First; }
    }
    
    public WidgetBase CurrentHud
    {
        get;
        private set;
    }

    public UIPanel MainPanel
    {
        get { return _mainPanel; }
    }

    public UIPanel BoardPanel
    {
        get { return _boardPanel; }
    }

    public bool LoadScreenVisible
    {
        get { return _loadScreen.gameObject.activeSelf; }

        set { _loadScreen.gameObject.SetActive(value); }
    }

    public bool Initialized
    {
        get;
        set;
    }

    /// <summary>
    /// True from a GoToScreen or GoBack call until its coroutine finishes. While it is set, those
    /// two calls return without doing anything, so requests are dropped rather than queued.
    /// PokeScreenIntoStack ignores it.
    /// </summary>
    public bool IsScreenTransitioning
    {
        get;
        private set;
    }

    #endregion

    #region Monobehavior

    // Any subclass that overrides must also call this base behavior to work correctly.
    public override void Awake()
    {
        // don't allow lingering UIControllers
        if (MonoSingleton<UIController>.Instance != null)
        {
            // Returning here skips base.Awake and every setup step for the duplicate.
            DestroyImmediate(gameObject);
            return;
        }

        base.Awake();

        // Must come before the load screen is parented, because _mainPanel is only set by this
        // injection.
        UIUtil.InjectLinkages(this);

        // Instantiate load screen before anything else becomes available.
        _loadScreen = (Instantiate(LoadScreenPrefab) as GameObject).GetComponent<LoadScreen>();
        _loadScreen.transform.parent = _mainPanel.transform;
        _loadScreen.transform.localPosition = Vector3.zero;
        _loadScreen.transform.localScale = Vector3.one;
        // The load screen starts shown, and FadeLoad(false) or setting LoadScreenVisible hides it.
        // While it is visible, screen transitions skip the black fade.
        LoadScreenVisible = true;

        Initialized = false;
    }

    /// <summary>
    /// Runs as a coroutine, so Initialized stays false and the screen and HUD lists stay empty for
    /// as many frames as the data manager needs.
    /// </summary>
    private IEnumerator Start()
    {
        // Wait for DataManager to finish initializing before building UI.
        while (!MonoSingleton<AppConfig>.Instance.DataManager.Initialized)
        {
            yield return false;
        }

        LbUtil.Log("UIController::Start(): Creating UI");

        CurrentHud = null;

        InstantiateUiPrefabs(ScreenPrefabs, ref _screens);
        InstantiateUiPrefabs(HudPrefabs, ref _huds);

        // Move HUDs (which are widgets) far back in Z so that they don't overlap with screens.
        foreach (WidgetBase hud in _huds)
        {
            // The HUD list is built with T = WidgetBase, so InstantiateUiPrefabs has already set z
            // to -350. This line overrides that with (0, 0, -100), which also resets x and y.
            hud.transform.localPosition = new Vector3(0, 0, -100);
        }

        // make this UIController persistent
        DontDestroyOnLoad(this);

        // Lets NotifyEvent switch to the in-game HUD when play starts.
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlStartPlay);

        LbUtil.Log("UIController::Start(): Initialization complete");

        Initialized = true;
    }
    
    private void Update()
    {
        // Only one responder is notified per press: the most recently pushed one.
        if (Input.GetKeyDown(KeyCode.Escape) && _backButtonResponderStack.Count > 0)
        {
            _backButtonResponderStack.Peek().BackButtonPressed();
        }
    }
    
    #endregion

    #region Screen Management

    /// <summary>
    /// Returns at once and the switch completes over later frames. The previous screen stays on the
    /// stack under the new one, so GoBack can return to it.
    /// </summary>
    public void GoToScreen<T>(ScreenContext context = null) where T : ScreenBase
    {
        if (IsScreenTransitioning)
        {
            return;
        }

        IsScreenTransitioning = true;

        StartCoroutine(GoToScreenInternal<T>(context));
    }
    
    // Transition to a screen without fading the former screen out.
    // This is so we can transition to event screen in single-jump fashion.
    public void PokeScreenIntoStack<T>(ScreenContext context = null) where T : ScreenBase
    {
        // Unlike GoToScreen, this runs synchronously, with no fade and no IsScreenTransitioning
        // check.
        if (_screenStack.Count > 0)
        {
            Pair<ScreenBase, ScreenContext> previousScreen = _screenStack.Peek();
            previousScreen.First.ExitScreen();
            previousScreen.First.gameObject.SetActive(false);
        }

        // Screens are single shared instances, found by type among those made in Start.
        ScreenBase screenRequested = _screens.First(s => s is T);
        if (screenRequested == null)
        {
            LbUtil.Error("Critical error: cannot find instantiated screen of type: " + typeof(T));
            return;
        }

        _screenStack.Push(new Pair<ScreenBase, ScreenContext>(screenRequested, context));
        screenRequested.gameObject.SetActive(true);

        UIUtil.FixButtonAnimationState(screenRequested.gameObject);
        
        screenRequested.EnterScreen(context);
    }

    public void GoBack()
    {
        if (IsScreenTransitioning)
        {
            return;
        }

        if (_screenStack.Count <= 0)
        {
            LbUtil.Error("Can't go back a screen, there are no screens in the stack.");
            return;
        }

        IsScreenTransitioning = true;

        // With only one screen left there is nothing to return to, so pressing back quits the
        // application.
        if (_screenStack.Count > 1)
        {
            StartCoroutine(GoBackInternal());
        }
        else
        {
            Application.Quit();
        }
    }
    
    #endregion

    public T GetWidget<T>() where T : WidgetBase
    {
        // Widgets that already exist are reused. Otherwise the first shared prefab carrying a T is
        // instantiated and appended.
        WidgetBase widget = _widgets.FirstOrDefault(w => w is T);

        // If this widget is a special one that can be instantiated upon request, do that.
        if (widget == null)
        {
            GameObject prefab = SharedWidgetPrefabs.FirstOrDefault(p => p.GetComponent<T>() != null);

            if (prefab == null)
            {
                LbUtil.Error("Can't find widget with type: " + typeof(T));
                return null;
            }

            InstantiateUiPrefabs(new []{prefab}, ref _widgets);

            // InstantiateUiPrefabs appends, so the new widget is the last entry. It is left
            // inactive for the caller to show.
            return _widgets[_widgets.Count - 1] as T;
        }

        return widget as T;
    }

    public T GetHud<T>() where T : WidgetBase
    {
        WidgetBase hud = _huds.First(hud1 => hud1 is T);
        if (hud == null)
        {
            LbUtil.Error("Can't find HUD with type: " + typeof(T));
            return null;
        }

        return hud as T;
    }

    public T GetScreen<T>() where T : ScreenBase
    {
        ScreenBase screen = _screens.First(s => s is T);
        if (screen == null)
        {
            LbUtil.Error("Can't find screen with type: " + typeof(T));
            return null;
        }

        return screen as T;
    }

    public T SetCurrentHud<T>() where T : WidgetBase
    {
        // The old HUD is hidden before the lookup, so a failed lookup leaves no HUD current.
        if (CurrentHud != null)
        {
            CurrentHud.Hide();
            CurrentHud = null;
        }

        T newHud = GetHud<T>();
        if (newHud == null)
        {
            return null;
        }

        CurrentHud = newHud;
        CurrentHud.Show();
        return newHud;
    }

    public void ClearScreenStack()
    {
        // Only the top screen is exited, since lower ones were exited when they were covered.
        // Afterwards every screen object is deactivated, not just those on the stack.
        if (_screenStack.Count > 0)
        {
            _screenStack.Peek().First.ExitScreen();
        }

        _screenStack.Clear();
        _screens.ForEach(screen => screen.gameObject.SetActive(false));
    }

    public void CleanupUiOnSceneTransition()
    {
        // Responders are cleared first so none from the old scene receives Escape. Then screens,
        // HUDs and widgets are hidden and the scene's board panels are destroyed.
        _backButtonResponderStack.Clear();

        ClearScreenStack();
        _huds.ForEach(hud => hud.Hide());
        _widgets.ForEach(widget => widget.Hide());
        
        _instantiatedHudBoardPanels.ForEach(grid => Destroy(grid.gameObject));
        _instantiatedHudBoardPanels.Clear();
        
    }
    
    #region ILbEventListener

    public bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        switch (eventID)
        {
            case LbEventID.CtrlStartPlay:
                SetCurrentHud<InGameHud>();
                return true;
        }

        return false;
    }
    
    #endregion
    
    #region Board Panel Instantiation

    public BoardPanelWidget InstantiateBoardPanelWidget(BoardZone zoneOwner, int columns, int rows)
    {
        BoardPanelWidget boardPanel = null;

        if (_boardPanelPrefab != null)
        {
            // The panel is added as a child of the main panel and then initialised with its zone
            // owner and grid size.
            var grid = LbUtil.AddChild(_mainPanel.gameObject, _boardPanelPrefab.gameObject);
            if (grid != null)
            {
                boardPanel = grid.GetComponent<BoardPanelWidget>();
                boardPanel.Init(zoneOwner, columns, rows);
            }
        }

        _instantiatedHudBoardPanels.Add(boardPanel);

        return boardPanel;
    }

    #endregion

    public void SetButtonGroupEnabled(string groupTagName, bool groupEnabled)
    {
        // The state is recorded even when no object carries the tag, so IsButtonGroupEnabled
        // reflects it later.
        _isButtonGroupEnabledDictionary[groupTagName] = groupEnabled;

        // FindGameObjectsWithTag returns only active objects, so inactive buttons in the group
        // keep their current state.
        GameObject[] buttonGameObjects = GameObject.FindGameObjectsWithTag(groupTagName);

        // Objects without a collider are skipped. A UIButton is toggled through isEnabled;
        // anything else has its collider enabled or disabled directly.
        foreach (GameObject buttonGameObject in buttonGameObjects.Where(buttonGO => buttonGO.collider != null))
        {
            UIButton uiButton = buttonGameObject.GetComponent<UIButton>();
            if (uiButton != null)
            {
                uiButton.isEnabled = groupEnabled;
            }
            else
            {
                buttonGameObject.collider.enabled = groupEnabled;
            }
        }
    }

    public bool IsButtonGroupEnabled(string groupTagName)
    {
        if (_isButtonGroupEnabledDictionary.ContainsKey(groupTagName))
        {
            return _isButtonGroupEnabledDictionary[groupTagName];
        }

        return true;
    }

    public void SetScreenButtonsEnabled<T>(bool screenButtonsEnabled) where T : ScreenBase
    {
        T screen = _screens.First(s => s is T) as T;

        if (screen != null)
        {
            screen.AllButtonsEnabled = screenButtonsEnabled;
        }
    }

    public void PushBackResponder(IBackButtonResponder responder)
    {
        _backButtonResponderStack.Push(responder);
    }

    public void PopBackResponder(IBackButtonResponder responder)
    {
        if (_backButtonResponderStack.Count == 0)
        {
            return;
        }

        // Only the top responder may be popped; a mismatch logs an error and leaves the stack
        // unchanged.
        if (_backButtonResponderStack.Peek() != responder)
        {
            LbUtil.Error("Trying to pop a responder off the stack that isn't at the top of the stack.");
            return;
        }

        _backButtonResponderStack.Pop();
    }

    public void DestroyWhenDoneEmitting(ParticleSystem pSys)
    {
        StartCoroutine(DestroyWhenDoneEmittingInternal(pSys));
    }

    //Fade black util function, set false to fadeOut
    public IEnumerator FadeBlack(bool fadeIn, float time, Action onComplete)
    {
        // With fadeIn true the fader goes from opaque black to clear and is hidden at the end.
        // With false it goes from clear to black and stays active, keeping the view covered. With
        // time 0.2, the colour is halfway after 0.1 seconds.
        _faderRenderer.gameObject.SetActive(true);
        float endTime = Time.time + time;
        var colorStart = fadeIn ? Color.black : new Color(0f, 0f, 0f, 0f);
        var colorEnd = fadeIn ? new Color(0f, 0f, 0f, 0f) : Color.black;
        _faderRenderer.material.SetColor("_AlphaColor", colorStart);
        while (Time.time < endTime)
        {
            var tweenValue = 1 - ((endTime - Time.time) / time);
            _faderRenderer.material.SetColor("_AlphaColor", Color.Lerp(colorStart, colorEnd, tweenValue));
            yield return false;
        }

        _faderRenderer.material.SetColor("_AlphaColor", colorEnd);
        
        if (fadeIn) _faderRenderer.gameObject.SetActive(false);

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// With fadeIn true the load screen is shown at alpha 0 and fades to 1. With false it snaps to
    /// alpha 1, fades to 0 and only then is deactivated. onComplete runs after either.
    /// </summary>
    public IEnumerator FadeLoad(bool fadeIn, float time, Action onComplete = null)
    {
        UIPanel loadScreenPanel = _loadScreen.GetComponent<UIPanel>();
        loadScreenPanel.alpha = fadeIn ? 0f : 1f;

        if (fadeIn)
        {
            LoadScreenVisible = true;
        }

        yield return StartCoroutine(loadScreenPanel.Fade(fadeIn ? 1f : 0f, time));

        if (!fadeIn)
        {
            LoadScreenVisible = false;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    #region Coroutines
    
    private IEnumerator GoToScreenInternal<T>(ScreenContext context = null) where T : ScreenBase
    {
        // Fade black.
        if (!LoadScreenVisible)
        {
            // Covers the view before the old screen is swapped out. When the load screen is
            // visible it already covers everything, so no fade is needed.
            yield return StartCoroutine(FadeBlack(false, 0.2f, null));
        }

        // Exit the former screen.
        if (_screenStack.Count > 0)
        {
            Pair<ScreenBase, ScreenContext> previousScreen = _screenStack.Peek();
            previousScreen.First.ExitScreen();
            previousScreen.First.gameObject.SetActive(false);
        }

        // Fade in the new one.
        ScreenBase screenRequested = _screens.First(s => s is T);
        if (screenRequested == null)
        {
            LbUtil.Error("Critical error: cannot find instantiated screen of type: " + typeof(T));
            IsScreenTransitioning = false;
            yield break;
        }

        // The new screen goes on top with its context, above the exited one, which stays in the
        // stack.
        _screenStack.Push(new Pair<ScreenBase, ScreenContext>(screenRequested, context));
        screenRequested.gameObject.SetActive(true);

        UIUtil.FixButtonAnimationState(screenRequested.gameObject);
        
        screenRequested.EnterScreen(context);

        // To resolve issue with screens with loops not 
        // being properly disabled at the end of transition,
        // wait for a step before removing the loading
        // screen and setting the transition as done
        yield return new WaitForSeconds(.01f);

        if (!LoadScreenVisible)
        {
            yield return StartCoroutine(FadeBlack(true, 0.2f, null));
        }

        // Black has faded, we can interact again.
        IsScreenTransitioning = false;
    }

    /// <summary>
    /// GoBack only starts this with two or more entries, so Peek after Pop always finds a screen to
    /// return to.
    /// </summary>
    private IEnumerator GoBackInternal()
    {
        // Fade black.
        if (!LoadScreenVisible)
        {
            yield return StartCoroutine(FadeBlack(false, 0.2f, null));
        }

        // Exit the former screen.
        Pair<ScreenBase, ScreenContext> currentScreen = _screenStack.Pop();
        currentScreen.First.ExitScreen();
        currentScreen.First.gameObject.SetActive(false);


        // Show the new one.
        Pair<ScreenBase, ScreenContext> screenReturningTo = _screenStack.Peek();
        screenReturningTo.First.gameObject.SetActive(true);
        UIUtil.FixButtonAnimationState(screenReturningTo.First.gameObject);
        // The revealed screen is entered again with the context stored when it was first pushed.
        screenReturningTo.First.EnterScreen(screenReturningTo.Second);

        if (!LoadScreenVisible)
        {
            yield return StartCoroutine(FadeBlack(true, 0.2f, null));
        }

        // Black has faded, we can interact again.
        IsScreenTransitioning = false;
    }

    private IEnumerator DestroyWhenDoneEmittingInternal(ParticleSystem particleSystem)
    {
        // Waits until the object is deactivated or the system reports no live particles, then
        // destroys the whole game object.
        while (particleSystem.gameObject.activeInHierarchy && particleSystem.IsAlive())
        {
            yield return false;
        }

        Destroy(particleSystem.gameObject);
    }

    #endregion

    #region House Keeping

    /// <summary>
    /// Each instance is parented to the main panel at scale one and at the prefab's local position,
    /// its T component is recorded, and then it is deactivated. The z push to -350 applies only
    /// when T is exactly WidgetBase, so the screen list (T = ScreenBase) keeps the prefab's depth.
    /// </summary>
    private void InstantiateUiPrefabs<T>(IEnumerable<GameObject> prefabEnumerable, ref List<T> instantiatedReferenceList)
        where T : Component
    {
        foreach (var prefab in prefabEnumerable)
        {
            // Create an instance of the prefab.
            GameObject instance = Instantiate(prefab) as GameObject;

            if (instance == null)
            {
                LbUtil.Error("Missing screen prefab.");
                continue;
            }

            // Parent the UI instance to this.
            instance.transform.parent = _mainPanel.transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = prefab.transform.localPosition;

            // Keep track of the component that we expect. i.e. If the lists we're building require UIWidgets, we want to track this component as ScreenBase for instance.
            T component = instance.GetComponent<T>();

            instantiatedReferenceList.Add(component);

            if (typeof(T) == typeof(WidgetBase))
            {
                instance.transform.localPosition = new Vector3(instance.transform.localPosition.x,
                                                               instance.transform.localPosition.y,
                                                               -350);
            }

            // Set the keeper UI object inactive.
            instance.SetActive(false);
        }
    }

    #endregion
}
