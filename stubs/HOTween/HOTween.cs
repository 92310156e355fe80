// Stand-in for HOTween (Holoville.HOTween): tweens named fields or properties (float, Vector2, Vector3, Color) of an
// object over simulated time; a hidden "HOTween" object advances the tweens every frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		static HOTween msInstance;
		static readonly List<Tweener> msTweens = new List<Tweener>();

		public static void Init(bool permanentInstance, bool renameInstance, bool allowEditorCalls)
		{
			if (msInstance != null)
			{
				return;
			}
			GameObject go = new GameObject("HOTween");
			msInstance = go.AddComponent<HOTween>();
			if (permanentInstance)
			{
				DontDestroyOnLoad(go);
			}
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Init(true, true, false);
			Tweener tween = new Tweener(target, duration, parms);
			msTweens.Add(tween);
			return tween;
		}

		void Update()
		{
			foreach (Tweener tween in msTweens.ToArray())
			{
				if (tween.Step(Time.deltaTime))
				{
					msTweens.Remove(tween);
				}
			}
		}

		void OnDestroy()
		{
			if (msInstance == this)
			{
				msInstance = null;
				msTweens.Clear();
			}
		}
	}
}
