// Stand-in for HOTween (Holoville.HOTween): the parameters of a tween.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only Linear exists in this stub; the real EaseType offers many curves, such as EaseInQuad
	/// and EaseOutQuad.
	/// </summary>
	public enum EaseType
	{
		Linear
	}

	public class TweenParms
	{
		internal readonly List<TweenProp> mProps = new List<TweenProp>();
		/// <summary>
		/// Defaults to Linear in this stub, while real HOTween's default ease is EaseOutQuad.
		/// </summary>
		internal EaseType mEase = EaseType.Linear;
		internal float mDelay;
		internal TweenCallback mOnComplete;

		public TweenParms Prop(string propertyName, object endValue)
		{
			return Prop(propertyName, endValue, false);
		}

		public TweenParms Prop(string propertyName, object endValue, bool isRelative)
		{
			mProps.Add(new TweenProp { name = propertyName, end = endValue, relative = isRelative });
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			mEase = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			mDelay = delay;
			return this;
		}

		public TweenParms OnComplete(TweenCallback function)
		{
			mOnComplete = function;
			return this;
		}
	}

	internal class TweenProp
	{
		public string name;
		public object end;
		public bool relative;
		public object start;
		public object goal;
	}
}
