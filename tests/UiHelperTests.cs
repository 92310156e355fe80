/*
 * Checks that a linkage attribute fills a privately set property from a like-named child, and that
 * an instant panel fade ends at alpha 0.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class UiHelperTests
{
	class LinkedWidget : WidgetBase
	{
		[InjectLinkage("Title")] public UILabel Title { get; private set; }
	}

	[Fact]
	public void LinkagesReachPrivateSettersAndAnInstantFadeSetsTheAlpha()
	{
		Engine.Reset();
		GameObject widget = new GameObject("Widget");
		new GameObject("Title").transform.parent = widget.transform;
		Assert.NotNull(widget.AddComponent<LinkedWidget>().Title);

		UIPanel panel = widget.AddComponent<UIPanel>();
		IEnumerator fade = panel.Fade(0f, 0f);
		// Draining the enumerator performs the whole fade without frame steps.
		while (fade.MoveNext()) {}
		Assert.Equal(0f, panel.alpha);
	}
}
