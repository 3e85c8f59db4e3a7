using UnityEngine;

/// <summary>
/// Cockpit Cam
/// - This script controls the free cockpit camera view. It manages the camera's rotation and copies its transform to the main camera.
/// </summary>
[AddComponentMenu("UnityFS/Cameras/Cockpit Cam")]
[RequireComponent(typeof(Camera))]
public class CockpitCamOBRAZO : AircraftCamera {
	/// <summary>
	/// The look X speed. Set to 10 by default.
	/// </summary>
	public float LookXSpeed = 10f;
	/// <summary>
	/// The look Y speed. Set to -10 by default.
	/// </summary>
	public float LookYSpeed = -10f;
	/// <summary>
	/// The zoom speed. Set to 100 by default.
	/// </summary>
	public float ZoomSpeed = 100f;
	private Quaternion startOrientation;
	private float yRotation;
	private float xRotation;
	private Vector2[] initialPositions = new Vector2[2];
	private Vector2 relPosition ;
	private int fingerCount;
	private float initScale;
	private float relScale = 1f;
	/// <summary>
	/// Initializes the cockpit camera. 
	/// </summary>
	public void Start() {
		// This camera never renders itself; its transform and lens settings are copied to the main
		// camera every frame instead.
		GetComponent<Camera>().enabled = false;
		// Every look update rebuilds the rotation from this starting local rotation, so yaw and
		// pitch are applied as absolute angles and do not pile up.
		startOrientation = gameObject.transform.localRotation;
		yRotation = 0f;
		xRotation = 0f;
	}
	/// <summary>
	/// Called once per frame.
	/// - Catches user input first: the first 2 fingers rotate and a third finger resets.
	/// - Updates the scene camera transform.
	/// </summary>
	public void Update() {
		if (CameraActive) {
			if (GameUIManager.pausedMode) {return;}
			fingerCount = 0;
			// Camera Pan //
			foreach (Touch touch in Input.touches) {
				fingerCount++;
				// Touches are numbered in the order Unity lists them. The first two can look
				// around, and any third touch resets the view.
				switch(fingerCount){
				case 1: case 2:
					// Allow to pass through touch controls area
					if (touch.position.x > Screen.width*0.68f && touch.position.y < Screen.height*0.5f){
						// Touch controls right side
						break;
					}
					// Left side on touch mode
					if (GameUIManager.touchControls && touch.position.x < Screen.width*0.38f && touch.position.y < Screen.height*0.6f){
						// Touch controls left side
						break;
					}
					// The offset is measured from where the touch began, so a finger held still
					// keeps turning the view. For example, 20 px right with LookXSpeed 10 and a
					// 0.02 s frame adds 4 degrees of yaw.
					if (touch.phase == TouchPhase.Began) {
						initialPositions[fingerCount - 1] = touch.position;
					} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
						// Look Around //
						relPosition = (touch.position - initialPositions[fingerCount - 1]);
						yRotation += relPosition.x * LookXSpeed * Time.deltaTime;
						xRotation += relPosition.y * LookYSpeed * Time.deltaTime;
						// Pitch is limited to ±50 degrees; yaw has no limit.
						xRotation = Mathf.Clamp(xRotation,-50f,50f);
						// Parenting system //
						gameObject.transform.localRotation = startOrientation;
						// Rotating about the parent's axes keeps the look directions tied to the
						// aircraft, whatever its attitude.
						gameObject.transform.Rotate(transform.parent.right,xRotation,Space.World);
						gameObject.transform.Rotate(transform.parent.up,yRotation,Space.World);
					}
					break;
				case 3:
					// Third finger -> reset camera view //
					ResetView();
					break;
				}
			}
			// The copy runs even with no touches, so the main camera follows the aircraft's
			// motion.
			Camera.main.transform.position = transform.position;
			Camera.main.transform.rotation = transform.rotation;
			Camera.main.fieldOfView = gameObject.GetComponent<Camera>().fieldOfView;
			Camera.main.nearClipPlane = gameObject.GetComponent<Camera>().nearClipPlane;
			Camera.main.farClipPlane = gameObject.GetComponent<Camera>().farClipPlane;
		}
	}
	/// <summary>
	/// Resets the cockpit camera's rotation.
	/// </summary>
	public void ResetView() {
		gameObject.transform.localRotation = startOrientation;
		yRotation = 0f;
		xRotation = 0f;
		relScale = 1f;
	}
}
