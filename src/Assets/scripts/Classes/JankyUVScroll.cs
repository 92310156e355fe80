using UnityEngine;

/// <summary>
/// A simple U/V scroller
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class JankyUVScroll : MonoBehaviour
{
	[SerializeField]
	private Vector2 _scrollAmount;

	/// <summary>
	/// Unity's start - here we set our material's render queue
	/// </summary>
	private void Start()
	{
		// 1000 is Unity's Background queue, drawn before ordinary geometry.
		renderer.material.renderQueue = 1000;
	}

	/// <summary>
	/// Unity Update
	/// </summary>
	private void Update()
	{
		// Scrolls by _scrollAmount texture widths per second, independent of frame rate.
		renderer.material.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x + _scrollAmount.x * Time.deltaTime, renderer.material.mainTextureOffset.y + _scrollAmount.y * Time.deltaTime);
	}
}
