/*
 * Describes one animation state for GameAnimSequencer: a state name plus the trigger parameter,
 * its type and the value that turns it on. InitFromCurrentSettings turns the names into Animator
 * hashes, which all matching and parameter calls use, so names changed outside Set need it called
 * again. A state is switched on and off either through Animator parameters or, for sprites,
 * through the frame rate of its UISpriteAnimation, where 0 means off. Sprites can also get
 * optional scale flips.
 */
using UnityEngine;

[System.Serializable]
public class GameAnimState
{
	/// <summary>
	/// Used by TurnStateOn when the requested frame rate is 0 or less.
	/// </summary>
	public const int	mcDefaultFPS 	= 30;

	public enum TriggerParamType
	{
		IntParam,
		FloatParam,
		BoolParam
	}

	/// <summary>
	/// Starting animation.
	/// </summary>
	public string 				stateName;

	public string				triggerParamName;
	public TriggerParamType 	triggerParamType;

	public int					triggerIntValue;
	public float				triggerFloatValue;
	public bool					triggerBoolValue;
	public bool					loop			= false;

	public bool flipXScale = false;
	public bool flipYScale = false;

	//	Reads from string name via: Animator.StringToHash(paramName)
	[HideInInspector]
	public int					mHashStateName;

	[HideInInspector]
	public int					mHashParamName;

	[HideInInspector]
	public UISpriteAnimation	mUISpriteAnim;

	public GameAnimState()
	{
	}

	public GameAnimState(string stateName, string paramName, int setting)
	{
		Set(stateName, paramName, setting);
	}

	public void Set(string nameAnimState, string nameTriggerParam, int setting)
	{
		stateName 		= nameAnimState;
		triggerParamName 	= nameTriggerParam;
		triggerParamType 	= TriggerParamType.IntParam;
		triggerIntValue 	= setting;

		InitFromCurrentSettings();
	}

	public void Set(string nameAnimState, string nameTriggerParam, float setting)
	{
		stateName 		= nameAnimState;
		triggerParamName 	= nameTriggerParam;
		triggerParamType 	= TriggerParamType.FloatParam;
		triggerFloatValue	= setting;

		InitFromCurrentSettings();
	}

	public void Set(string nameAnimState, string nameTriggerParam, bool setting)
	{
		stateName 		= nameAnimState;
		triggerParamName 	= nameTriggerParam;
		triggerParamType 	= TriggerParamType.BoolParam;
		triggerBoolValue	= setting;

		InitFromCurrentSettings();
	}

	public void InitFromCurrentSettings()
	{
		// These hashes are what Matches compares; setting the sprite animation to 0 fps leaves the
		// state off.
		mHashStateName = Animator.StringToHash(stateName);
		mHashParamName = Animator.StringToHash(triggerParamName);

		if (mUISpriteAnim != null)
			mUISpriteAnim.framesPerSecond = 0;
	}

	/// <summary>
	/// Compares only the state and parameter hashes, not the type or value, and expects other to be
	/// non-null.
	/// </summary>
	public bool Equals(GameAnimState other)
	{
		if (mHashStateName != other.mHashStateName)
		{
			return false;
		}
		if (mHashParamName != other.mHashParamName)
		{
			return false;
		}

		return true;
	}

	public bool Matches(int paramNameHashCode)
	{
		return (mHashParamName == paramNameHashCode);
	}

	/// <summary>
	/// Name, type and value must all agree, so an int state never matches a float or bool lookup
	/// for the same name.
	/// </summary>
	public bool Matches(int paramNameHashCode, int setting)
	{
		if ( mHashParamName==paramNameHashCode && (triggerParamType == TriggerParamType.IntParam) && (triggerIntValue == setting) )
		{
			return true;
		}

		return false;
	}

	public bool Matches(int paramNameHashCode, float setting)
	{
		if ( mHashParamName==paramNameHashCode && (triggerParamType == TriggerParamType.FloatParam) && (triggerFloatValue == setting) )
		{
			return true;
		}

		return false;
	}

	public bool Matches(int paramNameHashCode, bool setting)
	{
		if ( mHashParamName==paramNameHashCode && (triggerParamType == TriggerParamType.BoolParam) && (triggerBoolValue == setting) )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The sprite argument is not read: the state counts as on while its sprite animation runs at
	/// more than 0 fps.
	/// </summary>
	public bool IsStateOn(UISprite sprite)
	{
		if (mUISpriteAnim != null && mUISpriteAnim.framesPerSecond > 0)
			return true;
		else
			return false;
	}

	public bool IsStateOn(Animator animator)
	{
		if(animator != null)
		{
			switch (triggerParamType)
			{
				// An int state counts as on only for values above 0, so a state whose trigger
				// value is 0 or negative reads as off even after TurnStateOn.
				case TriggerParamType.IntParam:
				{
					int setting = animator.GetInteger(mHashParamName);
					if (setting > 0)
						return true;
				}
				break;

				case TriggerParamType.FloatParam:
				{
					float setting = animator.GetFloat(mHashParamName);
					if (setting != 0)
						return true;
				}
				break;

				// A bool state is on when the parameter equals the trigger value, which
				// TurnStateOff reverses.
				case TriggerParamType.BoolParam:
				{
					bool setting = animator.GetBool(mHashParamName);
					if (setting == triggerBoolValue)
						return true;
				}
				break;
			}
		}

		return false;
	}

	public void TurnStateOn(UISprite sprite, int targetFPS)
	{
		if(sprite != null)
		{
			// Each call multiplies the scale by -1 on each flipped axis, so two calls in a row
			// cancel out.
			mVecResult = sprite.transform.localScale;
			mVecResult.x *= (flipXScale ? -1f : 1f);
			mVecResult.y *= (flipYScale ? -1f : 1f);
			sprite.transform.localScale = mVecResult;
		}

		if (mUISpriteAnim != null)
		{
			if(targetFPS > 0)
				mUISpriteAnim.framesPerSecond = targetFPS;
			else
				mUISpriteAnim.framesPerSecond = mcDefaultFPS;
		}
	}
	/// <summary>
	/// A single scratch vector shared by all instances for the scale math.
	/// </summary>
	static Vector3 mVecResult = new Vector3();
	public void TurnStateOn(Animator animator, int targetFPS)
	{
		if(animator != null)
		{
			switch (triggerParamType)
			{
				case TriggerParamType.IntParam:
				{
					animator.SetInteger(mHashParamName, triggerIntValue);
				}
				break;

				case TriggerParamType.FloatParam:
				{
					animator.SetFloat(mHashParamName, triggerFloatValue);
				}
				break;

				case TriggerParamType.BoolParam:
				{
					animator.SetBool(mHashParamName, triggerBoolValue);
				}
				break;
			}
		}
	}

	public void TurnStateOff(UISprite sprite)
	{
		if(sprite != null)
		{
			mVecResult = sprite.transform.localScale;
			// Both axes become positive, even one that was negative before the state turned on.
			mVecResult.x = Mathf.Abs(mVecResult.x);
			mVecResult.y = Mathf.Abs(mVecResult.y);
			sprite.transform.localScale = mVecResult;
		}

		if (mUISpriteAnim != null)
			mUISpriteAnim.framesPerSecond = 0;
	}

	public void TurnStateOff(Animator animator)
	{
		if(animator != null)
		{
			switch (triggerParamType)
			{
				case TriggerParamType.IntParam:
				{
					// The off values are 0, 0f and the opposite bool, matching what IsStateOn
					// treats as off.
					animator.SetInteger(mHashParamName, 0);
				}
				break;

				case TriggerParamType.FloatParam:
				{
					animator.SetFloat(mHashParamName, 0f);
				}
				break;

				case TriggerParamType.BoolParam:
				{
					animator.SetBool(mHashParamName, !triggerBoolValue);
				}
				break;
			}
		}
	}
}
