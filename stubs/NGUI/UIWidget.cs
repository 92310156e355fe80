// Stand-in for NGUI: UIWidget, the base of sprites and labels; keeps colour, alpha, depth and size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Vector2 pivotOffset = new Vector2(0.5f, 0.5f);
	public int width = 100;
	public int height = 100;
	public int depth;

	[SerializeField] Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = -pivotOffset.x * width;
			float y0 = -pivotOffset.y * height;
			float x1 = x0 + width;
			float y1 = y0 + height;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	public virtual void MakePixelPerfect()
	{
	}
}
