using UnityEngine;
using System.Collections;

/// <summary>
/// Collision system.
/// </summary>
public class CollisionSystem : MonoBehaviour {
	/// <summary>
	/// The hard hit effect.
	/// </summary>
	public GameObject hardHitEffect;
	/// <summary>
	/// The medium hit effect.
	/// </summary>
	public GameObject mediumHitEffect;
	/// <summary>
	/// The soft hit effect.
	/// </summary>
	public GameObject softHitEffect;
	/// <summary>
	/// The hard hit sound.
	/// </summary>
	public AudioClip hardHitSound;
	/// <summary>
	/// The medium hit sound.
	/// </summary>
	public AudioClip mediumHitSound;
	/// <summary>
	/// The soft hit sound.
	/// </summary>
	public AudioClip softHitSound;
	/// <summary>
	/// The collision audio.
	/// </summary>
	public AudioSource collisionAudio;
	/// <summary>
	/// The ground audio.
	/// </summary>
	public AudioSource groundAudio;
	/// <summary>
	/// Whether the game is allowed to end.
	/// </summary>
	[HideInInspector]
	public static bool allowGameToEnd = true;
	/// <summary>
	/// The exploder.
	/// </summary>
	[HideInInspector]
	public GameObject exploder;
	/// <summary>
	/// The dynamics.
	/// </summary>
	public GameObject dynamics;
	/// <summary>
	/// The model.
	/// </summary>
	public GameObject model;
	private bool deathEffectPassed;
	private float impulseVel;
	private static bool contactWithGround;
	private int stoppedCheckCount;
	public static float softHits;
	public static float medHits;
	/// <summary>
	/// Gets game object references and initalizes some variables.
	/// </summary>
	void Start () {
		exploder = GameObject.Find ("Exploder");
		// These are static and outlive this object, so they are reset here for each new run.
		contactWithGround = false;
		softHits = 0f;
		medHits = 0f;
		allowGameToEnd = true;
	}
	/// <summary>
	/// Physics loop.
	/// </summary>
	void FixedUpdate() {
		if (!GameUIManager.IsGameOnHold ()) {
			if (contactWithGround) {
				// If there is contact with ground, update the ground audio volume
				groundAudio.volume = Mathf.Clamp (GetComponent<Rigidbody> ().velocity.magnitude / 100, 0, 1);
			} else {
				stoppedCheckCount = 0;
			}
		} else {
			// If the game is on hold stop the ground audio
			if(groundAudio.isPlaying){
				groundAudio.Stop ();
			}
		}
	}
	/// <summary>
	/// Called when the collider starts touching another collider.
	/// </summary>
	/// <param name="collision">collision data</param>
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.CompareTag("Ground")){
			// The ground flag is set on enter and stay, and only OnCollisionExit clears it.
			contactWithGround = true;
			if(!groundAudio.isPlaying && !GameUIManager.IsGameOnHold()){
				groundAudio.Play();
			}
		}
		if (collision.contacts.Length > 0) {
			foreach(ContactPoint contact in collision.contacts){
				// Strength is the relative velocity along the contact normal. Each return means
				// only the first contact inside a band is handled.
				impulseVel = Vector3.Dot(collision.relativeVelocity, contact.normal);
				// Bands are: 20 and up is a crash, 3 to 20 is medium and scores 50, and above 0.1
				// up to 3 is soft and scores 10. After a crash, none of these fire again.
				if (impulseVel>=20 && !deathEffectPassed){
					HardCollision(transform.position);
					return;
				} else if(impulseVel>=3 && impulseVel<20 && !deathEffectPassed){
					CFX_SpawnSystem.GetNextObject(mediumHitEffect, true).transform.position = contact.point;
					collisionAudio.PlayOneShot(mediumHitSound);
					medHits += 50f;
					return;
				} else if(impulseVel>0.1f && impulseVel<3 && !deathEffectPassed) {
					CFX_SpawnSystem.GetNextObject(softHitEffect, true).transform.position = contact.point;
					collisionAudio.PlayOneShot(softHitSound);
					softHits += 10f;
					return;
				}
			}
		}
	}
	/// <summary>
	/// Disables the player movements, instantiates the explosion system on the player and triggers player death.
	/// </summary>
	/// <param name="center">Position where the explosion is placed.</param>
	void HardCollision(Vector3 center){
		exploder.transform.position = center;
		exploder.GetComponent<ExploderObject>().Explode();
		dynamics.SetActive(false);
		model.SetActive(false);
		GetComponent<Rigidbody>().drag = 1;
		GetComponent<Rigidbody>().angularDrag = 2;
		GetComponent<Rigidbody>().useGravity = false;
		// Reverses and halves the velocity, so 40 m/s forward becomes 20 m/s backward. Drag and no
		// gravity then let the wreck drift to a stop.
		GetComponent<Rigidbody>().velocity = -0.5f*GetComponent<Rigidbody>().velocity;
		deathEffectPassed = true;
		StartCoroutine(Death ());
	}

	/// <summary>
	/// Used by external functions to trigger crash effect and asset deactivation.
	/// </summary>
	public void HardCollisionExt(){
		HardCollision (this.transform.position);
	}

	/// <summary>
	/// Called while the collider keeps touching another collider.
	/// </summary>
	void OnCollisionStay(Collision collision) {
		if(collision.gameObject.CompareTag("Ground")){
			contactWithGround = true;
			if(!groundAudio.isPlaying && !GameUIManager.IsGameOnHold()){
				groundAudio.Play();
			}
		}
	}

	/// <summary>
	/// Called when the collider stops touching another collider.
	/// </summary>
	/// <param name="collision">collision data</param>
	void OnCollisionExit(Collision collision) {
		if(collision.gameObject.CompareTag("Ground")){
			contactWithGround = false;
			stoppedCheckCount = 0;
			if(groundAudio.isPlaying){
				groundAudio.Stop();
			}
		}
	}
	/// <summary>
	/// Returns boolean value for being on ground.
	/// </summary>
	public static bool Grounded(){
		return contactWithGround;
	}
	/// <summary>
	/// Triggers the game ending with hardhit effect and sound.
	/// </summary>
	IEnumerator Death() {
		collisionAudio.PlayOneShot(hardHitSound,0.4f);
		CFX_SpawnSystem.GetNextObject(hardHitEffect, true).transform.position = transform.position;
		// The one-second wait lets the crash sound and effect play before the crash flag is set.
		yield return new WaitForSeconds(1);
		GameUIManager.planeHasCrashed = true;
	}

	/// <summary>
	/// Prevent the game from ending. This is for tutorial missions.
	/// </summary>
	public static void PreventGameEnd(){
		allowGameToEnd = false;
	}
	/// <summary>
	/// Allows the game to end. This is for tutorial missions.
	/// </summary>
	public static void ActivateGameEnd(){
		allowGameToEnd = true;
	}
}
