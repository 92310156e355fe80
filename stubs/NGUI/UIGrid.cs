// Stand-in for NGUI: UIGrid, which lays its children out in rows of maxPerLine cells, in sibling order.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
		}
	}
}
