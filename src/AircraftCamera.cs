using UnityEngine;

/// <summary>
/// Aircraft Camera
/// - The base of the aircraft's cameras. The scene sets CameraActive on the camera in use.
/// </summary>
public class AircraftCamera : MonoBehaviour {
	/// <summary>
	/// Whether this camera is the one in use.
	/// </summary>
	public bool CameraActive;
}
