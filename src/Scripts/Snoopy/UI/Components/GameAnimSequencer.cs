/*
 * Plays animation states either as UI sprite-frame animations or by setting Animator parameters,
 * picking each state from maAnimStates by parameter name and value. Init stores the sprite,
 * animator and listener; for sprites it also builds one sprite animation per state and starts the
 * idle state. Trigger records a target and either switches it on at once or waits for the Animator
 * to reach idle. The owner must call OnUpdate each frame. OnUpdate moves status through to Playing
 * and back to Idle, sends AnimBegin and AnimEnd to the listener, and also steps a sprite alpha
 * blink set up by BlinkBegin.
 */
using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/GameAnimSequencer")]
public class GameAnimSequencer : MonoBehaviour
{
	public enum AnimMethod
	{
		Sprite,
		Mecanim,
		Legacy,
	}

	public enum Mode
	{
		Default,
		WaitForAnimatorIdle,
	}

	public enum Status
	{
		Idle,					//  both
		WaitingForAnimatorIdle,	//	Mecanim only
		WaitingForAnimatorPlay,
		Playing,
	}

	public AnimMethod		mMethod;
	/// <summary>
	/// Frame rate given to sprite animations when a state turns on; 0 or less falls back to
	/// GameAnimState's default of 30.
	/// </summary>
	public int				mTargetFPS;
	public GameAnimState	mAnimStateIdle;
	public GameAnimState[]	maAnimStates;

	UISprite			mSprite;
	Animator			mAnimator;
	Animation			mAnimation;
	ILbEventListener	mListenerOwner;
	GameAnimState		mAnimStateTarget;
	/// <summary>
	/// Name hash of the Animator's current state on layer 0, refreshed on each OnUpdate.
	/// </summary>
	int 				mHashStateNameCurrent;
	Status				status;

	protected int		mBlinkCount;
	protected float		mAlphaMin;
	protected float		mAlphaMax;
	protected float		mAlphaGoal;
	protected float		mAlphaCurrent;
	protected LbInterp 	mInterpAlpha 		  = new LbInterp(LbInterp.eType.kITLinear, 3.5f,  0.05f);

	/// <summary>
	/// In Sprite mode, each state gets its own UISpriteAnimation on this GameObject, named after
	/// the state and stopped at 0 fps by InitFromCurrentSettings; calling Init again adds another
	/// set.
	/// </summary>
	public void Init(UISprite sprite, Animator animator, ILbEventListener listener)
	{
		mListenerOwner = listener;
		mAnimator = animator;
		mSprite = sprite;

		//	Prep Sprites to be used as animation states.
		if (mMethod == AnimMethod.Sprite)
		{
			if (mAnimStateIdle != null)
			{
				mAnimStateIdle.mUISpriteAnim = gameObject.AddComponent<UISpriteAnimation>();

				if(mAnimStateIdle.mUISpriteAnim != null)
					mAnimStateIdle.mUISpriteAnim.namePrefix = mAnimStateIdle.stateName;

				mAnimStateIdle.InitFromCurrentSettings();
			}
			if (maAnimStates != null)
			{
				for (int i=0; i < maAnimStates.Length; i++)
				{
					maAnimStates[i].mUISpriteAnim = gameObject.AddComponent<UISpriteAnimation>();

					if(maAnimStates[i].mUISpriteAnim != null)
						maAnimStates[i].mUISpriteAnim.namePrefix = maAnimStates[i].stateName;

					maAnimStates[i].InitFromCurrentSettings();
				}
			}

			TriggerIdle();
		}
	}

	public void Reset()
	{
		// BlinkEnd writes to the sprite, so nothing happens without one.
		if (mSprite != null)
			BlinkEnd();
	}

	/// <summary>
	/// Renames the idle state with no trigger parameter and reuses the first UISpriteAnimation
	/// found on the GameObject, adding one only if there is none; outside Sprite mode it does
	/// nothing.
	/// </summary>
	public void SetStateParamsIdle(string nameAnimState)
	{
		if (mMethod == AnimMethod.Sprite && mAnimStateIdle != null)
		{
			mAnimStateIdle.Set(nameAnimState, string.Empty, 0);

			mAnimStateIdle.mUISpriteAnim = gameObject.GetComponent<UISpriteAnimation>();
			if (mAnimStateIdle.mUISpriteAnim == null)
				mAnimStateIdle.mUISpriteAnim = gameObject.AddComponent<UISpriteAnimation>();

			if (mAnimStateIdle.mUISpriteAnim != null)
				mAnimStateIdle.mUISpriteAnim.namePrefix = mAnimStateIdle.stateName;

			mAnimStateIdle.InitFromCurrentSettings();
		}
	}

	public void TriggerIdle()
	{
		if (mMethod == AnimMethod.Sprite)
			Trigger(mAnimStateIdle);
	}

	/// <summary>
	/// Each Trigger helper looks up the first state whose parameter name, type and value all match;
	/// with no match, Trigger receives null and the helper returns false.
	/// </summary>
	public bool TriggerInt(string paramName, int setting, Mode mode=Mode.Default)
	{
		return Trigger(FindAnimStateEntry(paramName, setting), mode);
	}

	public bool TriggerFloat(string paramName, float setting, Mode mode=Mode.Default)
	{
		return Trigger(FindAnimStateEntry(paramName, setting), mode);
	}

	public bool TriggerBool(string paramName, bool setting, Mode mode=Mode.Default)
	{
		return Trigger(FindAnimStateEntry(paramName, setting), mode);
	}

	public bool Trigger(GameAnimState stateTarget, Mode mode=Mode.Default)
	{
		if (!(stateTarget != null && !string.IsNullOrEmpty(stateTarget.stateName)))
			return false;

		// The previous target is switched off first, so an earlier state does not stay on beside
		// the new one.
		if( mAnimStateTarget != null )
			ClearTrigger(mAnimStateTarget);

		mAnimStateTarget = stateTarget;
		// Default turns the state on now and waits for the Animator to enter it, while
		// WaitForAnimatorIdle leaves it off until OnUpdate sees the Animator in the idle state.
		if (mode == Mode.Default)
		{
			status = Status.WaitingForAnimatorPlay;
			if (mMethod == AnimMethod.Sprite)
			{
				stateTarget.TurnStateOn(mSprite, mTargetFPS);
			}
			else
			{
				stateTarget.TurnStateOn(mAnimator, mTargetFPS);
			}
		}
		else
		{
			status = Status.WaitingForAnimatorIdle;
		}

		return true;
	}

	public bool IsTriggerSet(string paramName)
	{
		// Looks up by parameter name only and checks the Animator, so the result is false whenever
		// there is no Animator.
		GameAnimState stateTarget = FindAnimStateEntry(paramName);
		if(mAnimator != null && stateTarget != null)
		{
			return stateTarget.IsStateOn(mAnimator);
		}

		return false;
	}

	public bool ClearTrigger(string paramName)
	{
		GameAnimState stateTarget = FindAnimStateEntry(paramName);
		return ClearTrigger( stateTarget );
	}

	/// <summary>
	/// Returns true only when the state was on and has now been turned off; a state that is already
	/// off is left unchanged.
	/// </summary>
	public bool ClearTrigger(GameAnimState stateTarget)
	{
		if( stateTarget != null )
		{
			if (mMethod == AnimMethod.Sprite)
			{
				if( stateTarget.IsStateOn(mSprite) )
				{
					stateTarget.TurnStateOff(mSprite);
					return true;
				}
			}
			else
			{
				if( stateTarget.IsStateOn(mAnimator) )
				{
					stateTarget.TurnStateOff(mAnimator);
					return true;
				}
			}
		}

		return false;
	}

	public AnimatorStateInfo GetCurrentAnimStateInfo()
	{
		// Reads layer 0 and requires a non-null Animator from Init.
		return mAnimator.GetCurrentAnimatorStateInfo(0);
	}

	public int GetCurrentAnimStateNameHashCode()
	{
		// Without an Animator the hash reported is 0.
		if(mAnimator != null)
		{
			AnimatorStateInfo asi = mAnimator.GetCurrentAnimatorStateInfo(0);
			return asi.nameHash;
		}

		return 0;
	}

	public bool HasAnimStateFinished()
	{
		// status starts as Idle, so this is also true before any trigger.
		return (status == Status.Idle);
	}

	public bool IsInAnimTransition()
	{
		if(mAnimator != null)
		{
			return mAnimator.IsInTransition(0);
		}

		return false;
	}

	public GameAnimState FindAnimStateEntry(string paramName)
	{
		// Returns the first state whose parameter hash matches, whatever its type or value;
		// maAnimStates must not be null.
		int paramNameHashCode = Animator.StringToHash(paramName);
		for (int i = 0; i < maAnimStates.Length; i++)
		{
			if( maAnimStates[i].Matches(paramNameHashCode) )
			{
				return maAnimStates[i];
			}
		}

		return null;
	}

	public GameAnimState FindAnimStateEntry(string paramName, int setting)
	{
		int paramNameHashCode = Animator.StringToHash(paramName);
		for (int i = 0; i < maAnimStates.Length; i++)
		{
			if( maAnimStates[i].Matches(paramNameHashCode, setting) )
			{
				return maAnimStates[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Float values are compared exactly, so 0.5 only matches a stored 0.5.
	/// </summary>
	public GameAnimState FindAnimStateEntry(string paramName, float setting)
	{
		int paramNameHashCode = Animator.StringToHash(paramName);
		for (int i = 0; i < maAnimStates.Length; i++)
		{
			if( maAnimStates[i].Matches(paramNameHashCode, setting) )
			{
				return maAnimStates[i];
			}
		}

		return null;
	}

	public GameAnimState FindAnimStateEntry(string paramName, bool setting)
	{
		int paramNameHashCode = Animator.StringToHash(paramName);
		for (int i = 0; i < maAnimStates.Length; i++)
		{
			if( maAnimStates[i].Matches(paramNameHashCode, setting) )
			{
				return maAnimStates[i];
			}
		}

		return null;
	}

	/// <summary>
	/// maxBlinks counts legs, not full blinks: with alpha 1, min 0.2, max 1 and 4 legs, alpha goes
	/// to 0.2, 1, 0.2, 1, and then BlinkEnd sets it to 1; a sprite is required.
	/// </summary>
	public void BlinkBegin(float speedBlink, float minAlpha, float maxAlpha, int maxBlinks, bool reverseDirection=false)
	{
		mInterpAlpha.Set(LbInterp.eType.kITLinear, speedBlink, 0.05f);

		mBlinkCount 	= maxBlinks;
		mAlphaMin		= minAlpha;
		mAlphaMax		= maxAlpha;

		// A reversed blink jumps to the minimum and rises first; otherwise it fades from the
		// current alpha down.
		if(reverseDirection == true)
		{
			mAlphaGoal 		= mAlphaMax;
			mAlphaCurrent 	= mAlphaMin;
			mSprite.alpha 	= mAlphaCurrent;
		}
		else
		{
			mAlphaGoal 		= mAlphaMin;
			mAlphaCurrent 	= mSprite.alpha;
		}
	}

	public bool IsBlinking()
	{
		return mBlinkCount > 0;
	}

	public bool IsBlinkingComplete()
	{
		return mBlinkCount <= 0;
	}

	public void BlinkEnd()
	{
		mBlinkCount 	= 0;
		// Alpha is reset to 1, not to mAlphaMax.
		mAlphaCurrent 	= 1f;
		mSprite.alpha 	= 1f;
	}

	public void OnUpdate()
	{
		if(IsBlinking() == true)
		{
			// AsFloat returning false is taken as the end of a leg: the count drops and the goal
			// flips between min and max until no legs remain.
			if (mInterpAlpha.AsFloat(mAlphaCurrent, mAlphaGoal, Time.deltaTime, out mAlphaCurrent) == false)
			{
				mBlinkCount--;
				if(mBlinkCount > 0)
				{
					if(mAlphaGoal == mAlphaMin)
						mAlphaGoal = mAlphaMax;
					else
						mAlphaGoal = mAlphaMin;
				}
				else
				{
					BlinkEnd();
				}
			}

			mSprite.alpha = mAlphaCurrent;
		}

		// The status steps below need both an Animator and a target.
		if (mAnimator != null && mAnimStateTarget != null)
		{
			//  Check for State Change: Idle
			AnimatorStateInfo stateinfo = mAnimator.GetCurrentAnimatorStateInfo(0);
			mHashStateNameCurrent = stateinfo.nameHash;

			if (status == Status.WaitingForAnimatorIdle)
			{
				// Compares against the idle state's hash, so mAnimStateIdle must be set whenever
				// WaitForAnimatorIdle is used.
				if (mHashStateNameCurrent == mAnimStateIdle.mHashStateName)
				{
					status = Status.WaitingForAnimatorPlay;
					mAnimStateTarget.TurnStateOn(mAnimator, mTargetFPS);
				}
			}
			else if (status == Status.WaitingForAnimatorPlay)
			{
				// Playing begins only once any transition is over and the Animator is in the
				// target's state.
				if (!IsInAnimTransition() && mHashStateNameCurrent == mAnimStateTarget.mHashStateName)
				{
					status = Status.Playing;

					//	Automatically clear the trigger if we're not looping so the animator will state
					//	transition back to the start state.
					if (!stateinfo.loop)
					{
						ClearTrigger(mAnimStateTarget);
					}

					//	Notify an anim began.
					if(mListenerOwner != null)
					{
						mListenerOwner.NotifyEvent(LbEventID.AnimBegin, null);
					}
				}
			}

			//	Running currently
			else if (status == Status.Playing)
			{
				//	Completion Determination
				if (mHashStateNameCurrent != mAnimStateTarget.mHashStateName)
				{
					status = Status.Idle;

					//	Notify an anim ended.
					if(mListenerOwner != null)
					{
						mListenerOwner.NotifyEvent(LbEventID.AnimEnd, null);
					}
				}
			}
		}
	}
}
