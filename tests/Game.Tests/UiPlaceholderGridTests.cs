/*
 * Lays out UiPlaceholderGrid items on anchor placeholders: the width set is used in landscape and
 * the height set in portrait. Changing Screen's size and stepping the engine makes the grid lay
 * its items out again and apply the portrait scale, and a lone UiPlaceholder scales its own object
 * the same way.
 */
using UnityEngine;
using Xunit;

public class UiPlaceholderGridTests
{
	[Fact]
	public void LaysOutItemsAndRelaysThemWhenTheOrientationChanges()
	{
		Engine.Reset();
		// 1920 by 1080 is landscape, so RepositionAll puts A and B on the two width placeholders,
		// in order: -200 and 200 on x.
		Screen.width = 1920;
		Screen.height = 1080;
		RectTransform canvas = Frames.Rect("Canvas");
		UiPlaceholderGrid grid = canvas.gameObject.AddComponent<UiPlaceholderGrid>();
		grid.placeholdersInWidth2p = new[] { Place(canvas, -200, 0), Place(canvas, 200, 0) };
		grid.placeholdersInHeight2p = new[] { Place(canvas, 0, 200), Place(canvas, 0, -200) };
		grid.portraitScale = new Vector3(0.5f, 0.5f, 1f);
		RectTransform a = Frames.Rect("A", canvas), b = Frames.Rect("B", canvas);
		grid.Add(a);
		grid.Add(b);
		UiPlaceholder single = canvas.gameObject.AddComponent<UiPlaceholder>();   // one object's placeholder, scaled in 2D
		single.currentObject = Frames.Rect("C", canvas);
		single.portraitScale = new Vector2(0.5f, 0.5f);

		grid.RepositionAll();
		Assert.Equal(new Vector2(-200, 0), a.anchoredPosition);
		Assert.Equal(new Vector2(200, 0), b.anchoredPosition);

		// Swapping the sizes makes the screen portrait; one 0.1-second step lets the grid notice
		// the change.
		Screen.width = 1080;
		Screen.height = 1920;
		Engine.Step(0.1f);
		Assert.False(grid.isLandscape);
		// In portrait, the items keep their order on the height placeholders, at y 200 and -200,
		// and take the 0.5 portrait scale.
		Assert.Equal(new Vector2(0, 200), a.anchoredPosition);
		Assert.Equal(new Vector2(0, -200), b.anchoredPosition);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1f), b.localScale);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1f), single.currentObject.localScale);   // its depth scale kept
	}

	/// <summary>
	/// Makes a placeholder under the parent at the given anchored position.
	/// </summary>
	static RectTransform Place(RectTransform parent, float x, float y)
	{
		RectTransform p = Frames.Rect("Placeholder", parent);
		p.anchoredPosition = new Vector2(x, y);
		return p;
	}
}
