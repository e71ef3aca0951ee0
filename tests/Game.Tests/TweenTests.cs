/*
 * Checks the tween components by giving each one a from and a to value, playing it, and advancing
 * frames with Frames.Run. A one-second run brings position, scale and alpha exactly to their
 * targets, and PlayReverse brings them back to their starting values. TweenPlayer plays only the
 * child tweens of the group it is given, and TweenTransform moves its target transform instead of
 * the object that carries it. Each test calls Engine.Reset first, so nothing left from an earlier
 * test is still running.
 */
using UnityEngine;
using Xunit;

public class TweenTests
{
	[Fact]
	public void PositionScaleAndAlphaReachTheirTargetsAndPlayBack()
	{
		Engine.Reset();
		GameObject go = new GameObject("Card");
		TweenPosition position = go.AddComponent<TweenPosition>();
		position.currentTransform = go.transform;
		position.from = Vector3.zero;
		position.to = new Vector3(4f, 2f, 0f);
		TweenScale scale = go.AddComponent<TweenScale>();
		scale.currentTransform = go.transform;
		scale.from = Vector3.one;
		scale.to = new Vector3(2f, 2f, 2f);
		TweenAlpha alpha = go.AddComponent<TweenAlpha>();
		alpha.currentCanvasGroup = go.AddComponent<CanvasGroup>();
		alpha.from = 0f;
		alpha.to = 1f;

		position.PlayForward();
		scale.PlayForward();
		alpha.PlayForward();
		Frames.Run(0.5f);
		// Halfway through, x only has to lie strictly between 0 and 4, so the check does not
		// depend on the easing curve.
		Assert.InRange(go.transform.localPosition.x, 0.5f, 3.5f);
		Frames.Run(0.5f);
		Assert.Equal(new Vector3(4f, 2f, 0f), go.transform.localPosition);
		Assert.Equal(new Vector3(2f, 2f, 2f), go.transform.localScale);
		Assert.Equal(1f, alpha.currentCanvasGroup.alpha, 3);
		// After the full second, position, scale and alpha equal their targets, and the position
		// tween is no longer running.
		Assert.False(position.isRunning);

		position.PlayReverse();
		scale.PlayReverse();
		alpha.PlayReverse();
		Frames.Run(1f);
		Assert.Equal(Vector3.zero, go.transform.localPosition);
		Assert.Equal(Vector3.one, go.transform.localScale);
		Assert.Equal(0f, alpha.currentCanvasGroup.alpha, 3);
	}

	[Fact]
	public void TweenPlayerPlaysOnlyTheGivenGroup()
	{
		Engine.Reset();
		GameObject root = new GameObject("Root");
		TweenPlayer player = root.AddComponent<TweenPlayer>();
		player.includeChildren = true;
		TweenScale grow = NewScale("Grow", root.transform, 1);
		TweenScale other = NewScale("Other", root.transform, 2);

		// Only the group-1 child grows from 1 to 3; the group-2 child keeps scale one.
		player.Play(1);
		Frames.Run(1f);

		Assert.Equal(new Vector3(3f, 3f, 3f), grow.transform.localScale);
		Assert.Equal(Vector3.one, other.transform.localScale);
	}

	[Fact]
	public void TransformTweenMovesItsTargetTransform()
	{
		Engine.Reset();
		GameObject go = new GameObject("Tween");
		Transform target = new GameObject("Target").transform, to = new GameObject("To").transform;
		to.position = new Vector3(4f, 2f, 0f);
		to.localScale = new Vector3(2f, 2f, 2f);
		TweenTransform tween = go.AddComponent<TweenTransform>();
		tween.currentTransform = target;
		tween.to = to;

		tween.PlayForward();
		Frames.Run(1f);

		Assert.Equal(to.position, target.position);
		Assert.Equal(to.localScale, target.localScale);
		Assert.Equal(Vector3.zero, go.transform.position);   // the carrier stays
	}

	/// <summary>
	/// SetParent with false keeps the new object's local values, so the child starts at scale one
	/// under the root.
	/// </summary>
	static TweenScale NewScale(string name, Transform parent, int group)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		TweenScale t = go.AddComponent<TweenScale>();
		t.currentTransform = go.transform;
		t.from = Vector3.one;
		t.to = new Vector3(3f, 3f, 3f);
		t.group = group;
		return t;
	}
}
