/*
 * Lets the player tune overscan with a stick. Each fresh tilt changes the manager's width or
 * height fraction by STEP within 0.4 to 1, or both depending on the screen's aspect ratio, and
 * then refreshes the registered camera and canvas. Start registers this scene's camera and canvas
 * with OverscanManager, and OnDestroy calls ClearRegister. Button A saves the values and button B
 * calls Load. Either button marks overscan as shown and loads the next scene.
 */
using UnityEngine;

public class OverscanController : MonoBehaviour
{
	public OverscanCamera overscanCamera;
	public OverscanCanvas overscanCanvas;

	public float STEP = 0.05f;

	private OverscanManager manager;
	private bool tilted;

	void Start()
	{
		manager = Singleton<OverscanManager>.Instance;
		Singleton<OverscanManager>.Instance.RegisterOverscanCamera(overscanCamera);
		Singleton<OverscanManager>.Instance.RegisterOverscanCanvas(overscanCanvas);
	}

	void Update()
	{
        if(Singleton<Controller>.Instance.IsEnabled)
        {
            if (manager != null)
            {
                // Each pair reads the same axis, so right and left hold identical values, as do up
                // and down.
                float horizontalRight = Input.GetAxis("Horizontal");
                float horizontalLeft = Input.GetAxis("Horizontal");
                float verticalUp = Input.GetAxis("Vertical");
                float verticalDown = Input.GetAxis("Vertical");
                bool wasTilted = tilted;   // one step for each tilt of the stick
                // tilted records whether either axis is past 0.3 this frame. If it already was
                // last frame, every value is zeroed, so holding the stick gives one step until it
                // returns near the centre.
                tilted = Mathf.Abs(horizontalRight) > 0.3f || Mathf.Abs(verticalUp) > 0.3f;
                if (wasTilted)
                {
                    horizontalRight = horizontalLeft = verticalUp = verticalDown = 0f;
                }
                if (horizontalRight > 0.3f || horizontalLeft > 0.3f)
                {
                    if (manager.percentWidth + STEP <= 1)
                    {
                        // The ratio of the manager's camera width to its height; 16:9 is about
                        // 1.78.
                        float resolution = (manager.currentCameraWidth / manager.currentCameraHeight);
                        // At a ratio of 1.8 or more, widening also grows height, but only while
                        // height has room, and above 1.8 with no room neither branch runs. Below
                        // 1.8, as with 16:9, only width grows.
                        if (resolution >= 1.8f && manager.percentHeight + STEP <= 1)
                        {
                            manager.percentWidth += STEP;
                            manager.percentHeight += STEP;
                            manager.RefreshRegisteredObjects();
                        }
                        else if (resolution <= 1.8f)
                        {
                            manager.percentWidth += STEP;
                            manager.RefreshRegisteredObjects();
                        }
                    }
                }
                if (horizontalRight < -0.3f || horizontalLeft < -0.3f)
                {
                    if (manager.percentWidth - STEP >= 0.4f)
                    {
                        float resolution = (manager.currentCameraWidth / manager.currentCameraHeight);
                        // At 1.33 or less, narrowing also shrinks height. 4:3 is 1.333, just over
                        // that limit, so it narrows width only.
                        if (resolution <= 1.33f && manager.percentHeight - STEP >= 0.4f)
                        {
                            manager.percentWidth -= STEP;
                            manager.percentHeight -= STEP;
                            manager.RefreshRegisteredObjects();
                        }
                        else if (resolution >= 1.33f)
                        {
                            manager.percentWidth -= STEP;
                            manager.RefreshRegisteredObjects();
                        }
                    }
                }
                if (verticalUp > 0.3f || verticalDown > 0.3f)
                {
                    if (manager.percentHeight + STEP <= 1)
                    {
                        float resolution = (manager.currentCameraWidth / manager.currentCameraHeight);
                        // At 1.33 or less, raising height also widens; otherwise only height
                        // grows.
                        if (resolution <= 1.33f && manager.percentWidth + STEP <= 1)
                        {
                            manager.percentWidth += STEP;
                            manager.percentHeight += STEP;
                            manager.RefreshRegisteredObjects();
                        }
                        else if (resolution >= 1.33f)
                        {
                            manager.percentHeight += STEP;
                            manager.RefreshRegisteredObjects();
                        }
                    }
                }
                if (verticalUp < -0.3f || verticalDown < -0.3f)
                {
                    if (manager.percentHeight - STEP >= 0.4f)
                    {
                        float resolution = (manager.currentCameraWidth / manager.currentCameraHeight);
                        // At 1.8 or more, lowering height also narrows width; below that only
                        // height shrinks.
                        if (resolution >= 1.8f && manager.percentWidth - STEP >= 0.4f)
                        {
                            manager.percentWidth -= STEP;
                            manager.percentHeight -= STEP;
                            manager.RefreshRegisteredObjects();
                        }
                        else if (resolution <= 1.8f)
                        {
                            manager.percentHeight -= STEP;
                            manager.RefreshRegisteredObjects();
                        }
                    }
                }
                if (Input.GetButtonDown("ButtonA"))
                {
                    ExecuteButtonApply();
                }
                if (Input.GetButtonDown("ButtonB"))
                {
                    ExecuteButtonClose();
                }
            }
        }
	}

	public void ExecuteButtonClose()
	{
		Singleton<GameSettings>.Instance.data.overscanShowed = true;
        manager.Load();
		Singleton<GameSettings>.Instance.LoadNextScene();
	}

	public void ExecuteButtonApply()
	{
        Singleton<GameSettings>.Instance.data.overscanShowed = true;
		manager.Save();
		Singleton<GameSettings>.Instance.LoadNextScene();
	}

	void OnDestroy ()
	{
        // Pairs with the registrations made in Start.
        Singleton<OverscanManager>.Instance.ClearRegister();
	}
}
