/*
 * Sets the grid constraint count to 1 in landscape and 2 in portrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiGrid : DeviceOrientation {
	public GridLayoutGroup grid;

	protected override void OnLandscape()
	{
		grid.constraintCount = 1;
	}
	
	protected override void OnPortrait()
	{
		grid.constraintCount = 2;

	}
}
