using UnityEngine;

/// <summary>
/// Sits on the main camera. When a plant dies it moves and zooms the camera in on the plant
/// (ManagerValues.zoomX, zoomY) and then lets the plant pop (popPlant); once the plant has popped
/// (showFailButtons) it zooms back out to the home view and lets the tree be viewed (viewingTree).
/// </summary>
public class DeadPlantCameraZoom : MonoBehaviour
{
	/// <summary>
	/// The camera's place and size when the level starts, which the zoom out returns to.
	/// </summary>
	private Vector3 cameraHome;
	private float sizeHome;

	/// <summary>
	/// Each zoom starts only once per level.
	/// </summary>
	private bool zoomInStarted,
				 zoomOutStarted;

	/// <summary>
	/// How long each zoom takes, and how much of the home view's height stays in view when zoomed in.
	/// </summary>
	private float zoomTime = 1.5f,
				  zoomedSize = 0.5f;

	#region Unity Methods
	private void Start()
	{
		cameraHome = transform.position;
		sizeHome = camera.orthographicSize;
	}

	private void Update()
	{
		if (!zoomInStarted && ManagerValues.aPlantDied)
		{
			zoomInStarted = true;
			ZoomIn();
		}
		else if (zoomInStarted && !zoomOutStarted && ManagerValues.showFailButtons)
		{
			zoomOutStarted = true;
			ZoomOut();
		}
	}
	#endregion
	#region Zooming
	private void ZoomIn()
	{
		Vector3 plant = new Vector3(ManagerValues.zoomX, ManagerValues.zoomY, cameraHome.z);
		iTween.MoveTo(gameObject, iTween.Hash("name", "iTweenZoomIn", "position", plant, "easeType", "easeInOutSine", "time", zoomTime,
											"loopType", "none", "oncomplete", "ZoomedIn"));
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenZoomInSize", "from", camera.orthographicSize, "to", sizeHome * zoomedSize,
											"easeType", "easeInOutSine", "time", zoomTime, "onupdate", "SetSize"));
	}

	/// <summary>
	/// The plant may pop once the camera is on it.
	/// </summary>
	private void ZoomedIn()
	{
		ManagerValues.popPlant = true;
	}

	private void ZoomOut()
	{
		iTween.MoveTo(gameObject, iTween.Hash("name", "iTweenZoomOut", "position", cameraHome, "easeType", "easeInOutSine", "time", zoomTime,
											"loopType", "none", "oncomplete", "ZoomedOut"));
		iTween.ValueTo(gameObject, iTween.Hash("name", "iTweenZoomOutSize", "from", camera.orthographicSize, "to", sizeHome,
											"easeType", "easeInOutSine", "time", zoomTime, "onupdate", "SetSize"));
	}

	/// <summary>
	/// Back at the home view: the tree can be viewed, the living plants touched and the game paused.
	/// </summary>
	private void ZoomedOut()
	{
		ManagerValues.viewingTree = true;
	}

	private void SetSize(float size)
	{
		camera.orthographicSize = size;
	}
	#endregion
}
