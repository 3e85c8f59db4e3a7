using UnityEngine;
using PreviewLabs;

/// <summary>
/// Game UI manager
/// - Holds the flight scene's game state: pause, crash and the controls chosen on the setup screen.
/// </summary>
public class GameUIManager : MonoBehaviour {
	/// <summary>
	/// Whether the game is paused.
	/// </summary>
	public static bool pausedMode;
	/// <summary>
	/// Whether the touch controls are on (the stored Controls flag; false is tilt).
	/// </summary>
	public static bool touchControls;
	/// <summary>
	/// Whether the plane has crashed.
	/// </summary>
	public static bool planeHasCrashed;
	/// <summary>
	/// Reads the controls setting and clears the statics for the new run.
	/// </summary>
	void Start () {
		// These are static and outlive this object, so they are reset here for each new run.
		pausedMode = false;
		planeHasCrashed = false;
		touchControls = PreviewLabs.PlayerPrefs.GetBool("Controls", true);
	}
	/// <summary>
	/// Returns true while the game is paused or after a crash.
	/// </summary>
	public static bool IsGameOnHold(){
		return pausedMode || planeHasCrashed;
	}
}
