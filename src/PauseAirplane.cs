using UnityEngine;

public class PauseAirplane : MonoBehaviour {

	private bool doOnce1;
	public AudioSource radioAudio;

	private Vector3 saveVelocity = Vector3.zero;
	private bool doOnce2 = true;

	void FixedUpdate() {
		if (!GameUIManager.pausedMode) {
			if (doOnce1) {
				GetComponent<Rigidbody>().velocity = saveVelocity;
				GetComponent<Rigidbody>().useGravity = true;
				doOnce1 = false;
				doOnce2 = true;
				radioAudio.Play();
			}
		} else {
			if (doOnce2) {
				// Saved only on the first paused step, before zeroing.
				saveVelocity = GetComponent<Rigidbody>().velocity;
				GetComponent<Rigidbody>().useGravity = false;
				doOnce1 = true;
				doOnce2 = false;
				radioAudio.Pause();
			}
			// Repeated each physics step while paused, so nothing can move the plane.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	public void Reset() {
		saveVelocity = Vector3.zero;
	}
}
