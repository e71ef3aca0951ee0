// Scene "Overscan" (TV sets, first start): a camera and a canvas whose safe area the player adjusts; Apply or Close goes on.
using UnityEngine;
using UnityEngine.UI;

public static class OverscanScene
{
	public static void Build()
	{
		var camera = SceneKit.Add<Camera>("OverscanCamera");
		var overscanCamera = camera.gameObject.AddComponent<OverscanCamera>();
		// The OverscanCamera sits on the camera's own object and is handed that same camera.
		overscanCamera.SetCamera(camera);

		// The canvas is a root object with no parent, draws through the overscan camera, and has
		// its scaler handed to OverscanCanvas.
		var canvasObject = SceneKit.UI("Canvas", null);
		var canvas = canvasObject.AddComponent<Canvas>();
		canvas.worldCamera = camera;
		var scaler = canvasObject.AddComponent<CanvasScaler>();
		canvasObject.AddComponent<GraphicRaycaster>();
		var overscanCanvas = canvasObject.AddComponent<OverscanCanvas>();
		overscanCanvas.SetCanvasScaler(scaler);

		var controller = canvasObject.AddComponent<OverscanController>();
		controller.overscanCamera = overscanCamera;
		controller.overscanCanvas = overscanCanvas;
		Button(canvasObject.transform, "ButtonApply", controller, "ExecuteButtonApply");
		Button(canvasObject.transform, "ButtonClose", controller, "ExecuteButtonClose");
	}

	/// <summary>
	/// Each button is an Image and a Button under the canvas, with its click bound by name to the
	/// given OverscanController method.
	/// </summary>
	static void Button(Transform parent, string name, OverscanController controller, string handler)
	{
		var go = SceneKit.UI(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddPersistent(controller, handler);
	}
}
