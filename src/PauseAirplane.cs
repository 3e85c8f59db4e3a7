/*
 * Freezes the rigidbody while GameUIManager.pausedMode is set, restoring its saved velocity and
 * gravity once the flag clears, and pauses or resumes the radio to match.
 */
using UnityEngine;

public class PauseAirplane : MonoBehaviour {

	private bool resumePending;
	public AudioSource radioAudio;

	private Vector3 saveVelocity = Vector3.zero;
	/// <summary>
	/// These two flags alternate so each transition's save or restore runs once, not every physics
	/// step.
	/// </summary>
	private bool pausePending = true;

	void FixedUpdate() {
		if (!GameUIManager.pausedMode) {
			if (resumePending) {
				GetComponent<Rigidbody>().velocity = saveVelocity;
				GetComponent<Rigidbody>().useGravity = true;
				resumePending = false;
				pausePending = true;
				radioAudio.Play();
			}
		} else {
			if (pausePending) {
				saveVelocity = GetComponent<Rigidbody>().velocity;
				GetComponent<Rigidbody>().useGravity = false;
				resumePending = true;
				pausePending = false;
				radioAudio.Pause();
			}
			// Zeroed every step while paused, not just once, so nothing moves the body.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	public void Reset() {
		// If called while paused, the next resume starts from rest.
		saveVelocity = Vector3.zero;
	}
}
