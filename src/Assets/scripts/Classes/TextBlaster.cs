using LansaLix;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A simple utility that pools FXText objects into the world
/// </summary>
public class TextBlaster : MonoBehaviour
{
	[SerializeField]
	private GameObject _blastTextPrefab;

	private ObjectPool<UILabel> _textBlastLabelPool;

	/// <summary>
	/// Blast out some text that floats up and fades away.
	/// </summary>
	/// <param name="text">Text to display.</param>
	/// <param name="position">World position to display at.</param>
	/// <param name="scale">Scale multiplier on the text.</param>
	/// <param name="startColor">Color the text starts with.</param>
	/// <param name="lifetime">How long the text stays on screen.</param>
	public void TextBlast(string text, Vector3 position, float scale, Color startColor, float lifetime)
	{
		// Get a label from the pool
		UILabel label = _textBlastLabelPool.Retrieve();

		if (label == null)
		{
			return;
		}

		// Prep our object
		label.gameObject.SetActive(true);
		label.text = text;
		label.color = startColor;

		// Push it away from the cam
		label.transform.localPosition = new Vector3(position.x, position.y, -150);

		// Scale the label down inversely to its font size
		float appliedScale = scale / 40.0f;
		label.transform.localScale = new Vector3(appliedScale, appliedScale, 1.0f);

		if (Camera.current != null)
		{
			Vector3 leftBound = label.worldCorners[0];
			Vector3 rightBound = label.worldCorners[3];

			Vector3 leftBoundViewport = Camera.current.WorldToViewportPoint(leftBound);
			Vector3 rightBoundViewport = Camera.current.WorldToViewportPoint(rightBound);

			if (leftBoundViewport.x < 0.025f)
			{
				leftBoundViewport.x = 0.025f;

				Vector3 diff = label.transform.position - leftBound;

				label.transform.position = Camera.current.ViewportToWorldPoint(leftBoundViewport) + diff;
			}
			else if (rightBoundViewport.x > 0.975f)
			{
				rightBoundViewport.x = 0.975f;

				Vector3 diff = label.transform.position - rightBound;

				label.transform.position = Camera.current.ViewportToWorldPoint(rightBoundViewport) + diff;
			}
		}

		// Move it off the screen quickly
		HOTween.To(label.transform, lifetime, new TweenParms().Prop("localPosition", new Vector3(0, 50, 0), true).Ease(EaseType.Linear).OnComplete(() =>
		{
			label.gameObject.SetActive(false);
			_textBlastLabelPool.Release(label);
		}));

		// Fade it out nicely
		Color endColor = startColor;
		endColor.a = 0;

		if (lifetime > 0.25f)
		{
			HOTween.To(label, 0.25f, new TweenParms().Prop("color", endColor).Delay(lifetime - 0.25f).Ease(EaseType.Linear));
		}
		else
		{
			HOTween.To(label, lifetime, new TweenParms().Prop("color", endColor).Ease(EaseType.Linear));
		}
	}

	/// <summary>
	/// Unity Awake.
	/// </summary>
	private void Awake()
	{
		_textBlastLabelPool = new ObjectPool<UILabel>(() =>
		{
			GameObject newObj = Instantiate(_blastTextPrefab) as GameObject;
			newObj.transform.parent = transform;
			newObj.transform.localScale = _blastTextPrefab.transform.localScale;
			newObj.SetActive(false);
			return newObj.GetComponent<UILabel>();
		}, 10, 0, 10);
	}
}
