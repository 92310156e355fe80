// Stand-in for HOTween (Holoville.HOTween): one running tween. Start values are taken when the delay has passed.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		readonly object mTarget;
		readonly float mDuration;
		readonly TweenParms mParms;
		float mElapsed;
		bool mStarted;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mParms = parms;
			mElapsed = -parms.mDelay;
		}

		// Advances the tween; true when it has finished (or its target is gone).
		internal bool Step(float dt)
		{
			UnityEngine.Object unityTarget = mTarget as UnityEngine.Object;
			if (mTarget == null || (unityTarget is object && unityTarget == null))
			{
				return true;
			}
			mElapsed += dt;
			if (mElapsed < 0f)
			{
				return false;
			}
			if (!mStarted)
			{
				mStarted = true;
				foreach (TweenProp p in mParms.mProps)
				{
					p.start = Get(p.name);
					p.goal = p.relative ? Lerp(p.start, p.end, 0f, true) : p.end;
				}
			}
			// Progress is linear here whatever ease the parameters hold, since this stub never
			// reads mEase; real HOTween shapes t with the tween's ease curve.
			float t = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
			foreach (TweenProp p in mParms.mProps)
			{
				Set(p.name, Lerp(p.start, p.goal, t, false));
			}
			if (t < 1f)
			{
				return false;
			}
			if (mParms.mOnComplete != null)
			{
				mParms.mOnComplete();
			}
			return true;
		}

		// a + (b - a) * t; with add set, a + b.
		static object Lerp(object a, object b, float t, bool add)
		{
			if (a is float)
			{
				float fa = (float)a, fb = Convert.ToSingle(b);
				return add ? fa + fb : Mathf.Lerp(fa, fb, t);
			}
			if (a is Vector2)
			{
				Vector2 va = (Vector2)a, vb = (Vector2)b;
				return add ? va + vb : va + (vb - va) * t;
			}
			if (a is Vector3)
			{
				Vector3 va = (Vector3)a, vb = (Vector3)b;
				return add ? va + vb : va + (vb - va) * t;
			}
			// Any start value that is not a float, Vector2 or Vector3 is cast to Color, so an int,
			// Quaternion or Rect property throws an invalid cast in this stub. Real HOTween tweens
			// those through its plugins.
			Color ca = (Color)a, cb = (Color)b;
			return add ? new Color(ca.r + cb.r, ca.g + cb.g, ca.b + cb.b, ca.a + cb.a) : Color.Lerp(ca, cb, t);
		}

		object Get(string name)
		{
			Type type = mTarget.GetType();
			PropertyInfo pi = type.GetProperty(name);
			return pi != null ? pi.GetValue(mTarget) : type.GetField(name).GetValue(mTarget);
		}

		void Set(string name, object value)
		{
			Type type = mTarget.GetType();
			PropertyInfo pi = type.GetProperty(name);
			if (pi != null)
			{
				pi.SetValue(mTarget, value);
			}
			else
			{
				type.GetField(name).SetValue(mTarget, value);
			}
		}
	}
}
