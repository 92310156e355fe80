/*
 * Sizes, clips and scrolls a board's panel. BoardPanelWidget.Init finds the child BoardGridWidget,
 * sets its cell size from the tile set and sets a clip window no larger than the on-screen column
 * and row caps. The scroll column and row live in the LevelData singleton. ScrollPanelBegin turns
 * a valid goal into a target offset, and ScrollPanel, called each frame, springs toward it.
 * ApplyScrollOffset moves the panel and shifts the clip window the opposite way.
 */
using UnityEngine;
using System;
using System.Linq;

//-----------------------------------------------
[AddComponentMenu("GamePlay Systems/MatchZ/HUD/GridWidget")]
public class BoardGridWidget : MonoBehaviour 
{
	[NonSerialized, HideInInspector]
	public UIGrid mUiGrid;
	[NonSerialized, HideInInspector]
	public UIAnchor mUiAnchor;
	
	/// <summary>
	/// Must run before Activate or Deactivate; both fields stay null if the components are absent.
	/// </summary>
	public void Init() 
	{
		mUiGrid = this.GetComponent<UIGrid>();
		mUiAnchor = this.GetComponent<UIAnchor>();
	}

	public void Activate(UIPanel panel) 
	{
		gameObject.SetActive(true);

		// Reparenting under the panel puts the grid inside the panel's clipping.
		transform.parent = panel.transform;

		if(null != mUiAnchor)
		{
			// The anchor now positions the grid against the panel; Deactivate clears it before
			// hiding.
			mUiAnchor.container = panel.gameObject;
		}
	}	
	public void Deactivate() 
	{
		if(null != mUiAnchor)
		{
			mUiAnchor.container = null;
		}

		gameObject.SetActive(false);
	}
	//-----  MonoBehaviour Methods
	void Start() 
	{
	}
	void Update() 
	{
	}
}

//-----------------------------------------------
[AddComponentMenu("GamePlay Systems/MatchZ/HUD/BoardPanelWidget")]
public class BoardPanelWidget : MonoBehaviour 
{
	/// <summary>
	/// Clip regions hold the centre in x,y and the size in z,w.
	/// </summary>
	protected Vector4 mCachedClipRegion = new Vector4();
	protected Vector4 mCachedClipRegionCentered = new Vector4();

	public UIPanel mUiPanel = null;
	public UIGrid mUiGrid
	{
		get
		{
			if(null != mGridWidget)
				return mGridWidget.mUiGrid;
			else
				return null;
		}
		protected set { }
	}

	public UIAnchor mUiAnchor
	{
		get
		{
			if(null != mGridWidget)
				return mGridWidget.mUiAnchor;
			else
				return null;
		}
		protected set { }
	}

	protected BoardGridWidget mGridWidget = null;

	protected Vector3 mScrollOffset = new Vector3();
	protected Vector3 mScrollOffsetGoal = new Vector3();
	protected LbInterp mInterpOffset = new LbInterp(LbInterp.eType.kITSpring, 50.0f, 100.0f);
	
	protected float mHalfPanelWidth = 0.0f;
	protected float mHalfPanelHeight = 0.0f;

	protected int mSavedScrollPosColumn = 0;
	protected int mSavedScrollPosRow = 0;
	

	private Transform mBoardXform = null;
	protected Vector3 mVecResult = new Vector3();

	public Vector3 GetScrollAdjustedLocalPosition()
	{
		mVecResult.Set(mBoardXform.localPosition.x + mGridWidget.mUiGrid.transform.localPosition.x, mBoardXform.localPosition.y + mGridWidget.mUiGrid.transform.localPosition.y, 0.0f);
		return mVecResult;
	}
	public bool IsPointVisible(Vector3 point)
	{
		// Half sizes include a 10-unit margin: 8 columns of width 80 give z = 640, so x within
		// ±330 is visible.
		if(!LbUtil.INRANGE(point.x, -mHalfPanelWidth, mHalfPanelWidth))
			return false;
		if(!LbUtil.INRANGE(point.y, -mHalfPanelHeight, mHalfPanelHeight))
			return false;

		return true;
	}

	public void Init(BoardZone zoneOwner, int columns, int rows) 
	{
		mUiPanel = this.GetComponent<UIPanel>();
		mUiPanel.widgetsAreStatic = false;
		mBoardXform = mUiPanel.transform;
		gameObject.name = string.Format ("BoardPanelBkgrnd_{0}", zoneOwner.mZoneID.ToString()) ;

		mGridWidget = this.GetComponentInChildren<BoardGridWidget>();

		if(null != mGridWidget)
		{
			mGridWidget.Init();
			
			TileSet tileDimensions = MonoSingleton<LevelData>.Instance.GetTileSet();
			mGridWidget.mUiGrid.maxPerLine = columns;
			mGridWidget.mUiGrid.cellWidth = tileDimensions.defaultGridWidth;
			mGridWidget.mUiGrid.cellHeight = tileDimensions.defaultGridHeight;
			
			// Caps the visible size, so a 12-column board with a cap of 8 clips to 8 columns.
			int onScreenColumns = Mathf.Min (columns, LevelData.msMaxColumnsOnScreen);
			int onScreenRows = Mathf.Min (rows, LevelData.msMaxRowsOnScreen);
			
			mCachedClipRegion.Set(0, 0, mGridWidget.mUiGrid.cellWidth * onScreenColumns, mGridWidget.mUiGrid.cellHeight *  onScreenRows);
			
			// Vector4 is a struct, so this copy keeps the unscrolled region when later scrolls
			// change mCachedClipRegion.
			mCachedClipRegionCentered = mCachedClipRegion; 
			
			mUiPanel.baseClipRegion = mCachedClipRegion;
			
			mHalfPanelWidth = mCachedClipRegion.z * 0.5f + 10.0f;
			mHalfPanelHeight = mCachedClipRegion.w * 0.5f + 10.0f;
			
			float x = 0.0f;
			// Anchor offsets are fractions of the clip height: tiles 80 high over 6 rows give w =
			// 480 and y = 40/480, about 0.083, which moves the grid down half a tile.
			float y = 0.5f * tileDimensions.defaultGridHeight / mCachedClipRegion.w;
			mGridWidget.mUiAnchor.relativeOffset.Set (x,-y);
			mGridWidget.mUiAnchor.runOnlyOnce = true;
		}
		
		mSavedScrollPosColumn = 0;
		mSavedScrollPosRow = 0;
	}
	public void Deinit()
	{
		mUiPanel.widgetsAreStatic = false;
		mUiPanel.SetDirty();
	}

	public void FinalizePanel()
	{
		mUiPanel.widgetsAreStatic = true;
	}

	public void Activate()
	{
		// This sets the UIController's board panel, not this widget's own mUiPanel.
		MonoSingleton<UIController>.Instance.BoardPanel.baseClipRegion = mCachedClipRegionCentered;		
	}

	public void Deactivate()
	{
		SaveScrollPos();
	}

	public void ResetScrollPos(int ColumnInit, int RowInit)
	{
		mSavedScrollPosColumn = ColumnInit;
		mSavedScrollPosRow = RowInit;

		MonoSingleton<LevelData>.Instance.ScrollPosColumn = ColumnInit;
		MonoSingleton<LevelData>.Instance.ScrollPosRow = RowInit;

		mScrollOffset = GetScrollPosInWorldCoords(MonoSingleton<LevelData>.Instance.ScrollPosColumn, MonoSingleton<LevelData>.Instance.ScrollPosRow);
		ApplyScrollOffset();		
	}	
	public void SaveScrollPos()
	{
		mSavedScrollPosColumn = MonoSingleton<LevelData>.Instance.ScrollPosColumn;
		mSavedScrollPosRow = MonoSingleton<LevelData>.Instance.ScrollPosRow;
	}
	public void RestoreScrollPos()
	{
		MonoSingleton<LevelData>.Instance.ScrollPosColumn = mSavedScrollPosColumn;
		MonoSingleton<LevelData>.Instance.ScrollPosRow = mSavedScrollPosRow;

		mScrollOffset = GetScrollPosInWorldCoords(MonoSingleton<LevelData>.Instance.ScrollPosColumn, MonoSingleton<LevelData>.Instance.ScrollPosRow);
		ApplyScrollOffset();		
	}

	public bool ScrollPanelBegin (int ColumnGoal, int RowGoal)
	{
		// If the goal is invalid, nothing changes and the method returns false.
		if(MonoSingleton<LevelData>.Instance.ScrollingGoalIsValid(ColumnGoal, RowGoal))
		{
			MonoSingleton<LevelData>.Instance.ScrollPosColumn = ColumnGoal;
			MonoSingleton<LevelData>.Instance.ScrollPosRow = RowGoal;

			mInterpOffset.Set (LbInterp.eType.kITSpring, GameControl.Board().BoardScrollSpeed, 2.0f);
			mScrollOffsetGoal = GetScrollPosInWorldCoords(MonoSingleton<LevelData>.Instance.ScrollPosColumn, MonoSingleton<LevelData>.Instance.ScrollPosRow);

			return true;
		}

		return false;
	}

	public bool ScrollPanel()
	{
		// Returns the interpolator's done flag; call it each frame after ScrollPanelBegin until it
		// returns true.
		bool isDone = mInterpOffset.AsVector(mScrollOffset, mScrollOffsetGoal, Time.smoothDeltaTime, out mScrollOffset);
		ApplyScrollOffset();

		return isDone;
	}

	public void ScrollPanelEnd()
	{
	}

	//-----  MonoBehaviour Methods
	void Start() 
	{
	}
	void Update() 
	{
	}
	
	
	protected Vector3 GetScrollPosInWorldCoords(int Column, int Row)
	{
		TileSet tileDimensions = MonoSingleton<LevelData>.Instance.GetTileSet();
		// Reads LevelData's current column and row. Column 3 and row 2 with 80x80 tiles give
		// (-240, 160, 1).
		mVecResult.Set(-tileDimensions.defaultGridWidth * MonoSingleton<LevelData>.Instance.ScrollPosColumn,
		               +tileDimensions.defaultGridHeight * MonoSingleton<LevelData>.Instance.ScrollPosRow,
		               1.0f);
		return mVecResult;
	}
	protected void ApplyScrollOffset()
	{
		mBoardXform.localPosition = mScrollOffset;
		
		// Negating the offset keeps the clip window over the same area as the board moves.
		mCachedClipRegion.x = -mScrollOffset.x;
		mCachedClipRegion.y = -mScrollOffset.y;

		mUiPanel.baseClipRegion = mCachedClipRegion;
	}
}
