/*
 * Each test gets a fresh flight scene from Program.BuildFlight and drives it with collision
 * messages and with the Touches, Frames and output of the Scene base class. It then checks the
 * cockpit camera, the main camera, the rigidbody, the audio and the static flags. Most tests run
 * one frame before any input, because Start runs only inside a frame, and GameUIManager.Start is
 * what clears the paused and crashed flags and reads the Controls setting. Look holds one finger
 * down for a frame and then moves it by (dx, dy) in the next frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The flight scene's jobs and the rules they rest on.
/// </summary>
public class FlightTests : Scene {
	readonly GameObject aircraft;
	Transform cockpit => GameObject.Find("Cockpit Camera").transform;
	Rigidbody body => aircraft.GetComponent<Rigidbody>();
	CollisionSystem collisions => aircraft.GetComponent<CollisionSystem>();

	public FlightTests() {
		// BuildFlight empties the Engine world, but the game classes' statics keep their values
		// until the scene's first frame.
		aircraft = Program.BuildFlight();
	}

	void Hit(string tag, float speed, params Vector3[] points) {
		ContactPoint[] contacts = System.Array.ConvertAll(points, p => new ContactPoint { point = p, normal = Vector3.up });
		GameObject other = GameObject.FindGameObjectWithTag(tag) ?? new GameObject(tag) { tag = tag };
		aircraft.SendMessage("OnCollisionEnter", new Collision { gameObject = other, relativeVelocity = speed * Vector3.up, contacts = contacts });
	}

	void Look(float x, float y, float dx, float dy) {
		Touches((x, y, TouchPhase.Began));
		Frames(1);
		Touches((x + dx, y + dy, TouchPhase.Moved));
		Frames(1);
	}

	void Ground(string message) {
		aircraft.SendMessage(message, new Collision { gameObject = GameObject.Find("Ground") });
	}

	[Fact]
	public void LookAroundTurnsAboutTheAircraftsAxesAndTheMainCameraFollows() {
		// Rolled 90 degrees about z, the aircraft's up is world (-1, 0, 0), so the expected yaw
		// about it differs from a turn about world up.
		aircraft.transform.rotation = Quaternion.AngleAxis(90, new Vector3(0, 0, 1));
		aircraft.transform.position = new Vector3(1, 2, 3);
		cockpit.GetComponent<Camera>().fieldOfView = 40;
		Frames(1);
		Look(640, 360, 20, 0);
		// 20 px right at 10 per px per second for 0.02 s is 4 degrees of yaw about the aircraft's up.
		Same(Quaternion.AngleAxis(4, aircraft.transform.up) * aircraft.transform.rotation, cockpit.rotation);
		Same(cockpit.rotation, Camera.main.transform.rotation);
		Assert.Equal(40, Camera.main.fieldOfView);
		Assert.Equal(cockpit.position, Camera.main.transform.position);
	}

	[Fact]
	public void TwoFingersEachTurnByTheirOwnOffset() {
		Frames(1);
		Touches((600, 360, TouchPhase.Began));
		Frames(1);
		// The second finger moves 10 px while the first stays still; 10 px at 10 per px per second
		// for 0.02 s is the expected 2 degrees.
		Touches((600, 360, TouchPhase.Stationary), (700, 300, TouchPhase.Began));
		Frames(1);
		Touches((600, 360, TouchPhase.Stationary), (710, 300, TouchPhase.Moved));
		Frames(1);
		Same(Quaternion.AngleAxis(2, Vector3.up), cockpit.rotation);
	}

	[Fact]
	public void PitchIsHeldWithin50Degrees() {
		Frames(1);
		// At that rate a 600 px drag is 120 degrees in one frame, and the four more frames still
		// see the moved touch, yet the expected pitch stays at -50.
		Look(640, 100, 0, 600);
		Frames(4);
		Same(Quaternion.AngleAxis(-50, Vector3.right), cockpit.rotation);
	}

	[Theory]
	[InlineData(1000, 100, true, false)]
	[InlineData(100, 100, true, false)]
	[InlineData(100, 100, false, true)]
	public void TouchControlZonesPassThrough(float x, float y, bool touchControls, bool turns) {
		// This is set before the first frame, when GameUIManager.Start reads Controls. Without
		// Flush the value lives only in the static dictionary, where it stays for later tests too.
		PreviewLabs.PlayerPrefs.SetBool("Controls", touchControls);
		Frames(1);
		Look(x, y, 20, 0);
		// A 4 degree turn has w = cos 2° ≈ 0.9994, which is below 0.9999, while no turn leaves w
		// at 1.
		Assert.Equal(turns, cockpit.rotation.w < 0.9999f);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void NothingMovesWhilePausedOrInactive(bool paused, bool active) {
		aircraft.transform.position = new Vector3(1, 2, 3);
		Frames(1);
		GameUIManager.pausedMode = paused;
		cockpit.GetComponent<CockpitCamOBRAZO>().CameraActive = active;
		Look(640, 360, 20, 0);
		Same(Quaternion.identity, cockpit.rotation);
		Assert.Equal(Vector3.zero, Camera.main.transform.position);
	}

	[Fact]
	public void AThirdFingerResetsTheView() {
		Frames(1);
		Look(640, 360, 60, 0);
		Touches((700, 360, TouchPhase.Stationary), (600, 300, TouchPhase.Began), (500, 300, TouchPhase.Began));
		Frames(1);
		Same(Quaternion.identity, cockpit.rotation);
		Same(Quaternion.identity, Camera.main.transform.rotation);
	}

	[Fact]
	public void GroundRollPlaysWithSpeedAndStopsOnLeaving() {
		Frames(1);
		Hit("Ground", 0);
		Assert.True(collisions.groundAudio.isPlaying);
		Assert.True(CollisionSystem.Grounded());
		body.velocity = new Vector3(50, 0, 0);
		Frames(1);
		// 50 gives 0.5 and 150 gives 1, so the expected volume grows with speed up to a cap of 1.
		Assert.Equal(0.5f, collisions.groundAudio.volume, 3);
		body.velocity = new Vector3(150, 0, 0);
		Frames(1);
		Assert.Equal(1f, collisions.groundAudio.volume);
		Ground("OnCollisionExit");
		Assert.False(collisions.groundAudio.isPlaying);
		Assert.False(CollisionSystem.Grounded());
	}

	[Fact]
	public void GroundAudioStopsOnHoldAndDoesNotStartThen() {
		Frames(1);
		Hit("Ground", 0);
		GameUIManager.pausedMode = true;
		Frames(1);
		Assert.False(collisions.groundAudio.isPlaying);
		Ground("OnCollisionStay");
		Assert.False(collisions.groundAudio.isPlaying);
		Assert.True(CollisionSystem.Grounded());
	}

	[Theory]
	[InlineData(0.1f, 0, 0, null)]
	[InlineData(2, 10, 0, "SoftHitEffect")]
	[InlineData(3, 0, 50, "MediumHitEffect")]
	public void ImpactBandsCountTheFirstContactOnly(float speed, float soft, float medium, string effect) {
		Frames(1);
		// There are two contact points; only the first, (4, 5, 6), is expected to place the
		// effect.
		Hit("Wall", speed, new Vector3(4, 5, 6), new Vector3(7, 8, 9));
		Assert.Equal(soft, CollisionSystem.softHits);
		Assert.Equal(medium, CollisionSystem.medHits);
		Assert.Equal(effect == null ? (Vector3?)null : new Vector3(4, 5, 6), GameObject.Find(effect ?? "")?.transform.position);
		// A speed below 3 selects the soft clip name, so the 2 case looks for softHit and the 3
		// case for mediumHit.
		Assert.Equal(effect != null, output.ToString().Contains(speed < 3 ? "play once softHit" : "play once mediumHit"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CrashExplodesHidesTheAircraftAndEndsTheRunASecondLater(bool external) {
		aircraft.transform.position = new Vector3(10, 5, 0);
		body.velocity = new Vector3(40, 0, 0);
		Frames(1);
		if (external) collisions.HardCollisionExt();
		else Hit("Wall", 20, Vector3.zero);
		Assert.Contains("explode at (10.00, 5.00, 0.00)", output.ToString());
		Assert.Contains("play once hardHit at 0.4", output.ToString());
		Assert.Equal(aircraft.transform.position, GameObject.Find("HardHitEffect").transform.position);
		Assert.False(collisions.dynamics.activeSelf || collisions.model.activeSelf || body.useGravity);
		Assert.Equal((1f, 2f), (body.drag, body.angularDrag));
		// The expected velocity is the (40, 0, 0) set above times -0.5.
		Assert.Equal(new Vector3(-20, 0, 0), body.velocity);
		// The crashed flag is expected exactly 50 frames (1.00 s) after the crash; 49 frames (0.98
		// s) are not enough.
		Frames(49);
		Assert.False(GameUIManager.planeHasCrashed);
		Frames(1);
		Assert.True(GameUIManager.planeHasCrashed);
		// Outside a crash these would be a soft and a medium hit, but neither count is expected to
		// move.
		Hit("Wall", 2, Vector3.zero);
		Hit("Wall", 5, Vector3.zero);
		Assert.Equal((0f, 0f), (CollisionSystem.softHits, CollisionSystem.medHits));
		// A crashed game is on hold: the ground audio does not start.
		Ground("OnCollisionStay");
		Assert.False(collisions.groundAudio.isPlaying);
	}

	[Fact]
	public void GameEndGateIsSetAndANewRunClearsIt() {
		Frames(1);
		CollisionSystem.PreventGameEnd();
		Assert.False(CollisionSystem.allowGameToEnd);
		CollisionSystem.ActivateGameEnd();
		Assert.True(CollisionSystem.allowGameToEnd);
		CollisionSystem.PreventGameEnd();
		Hit("Ground", 2, Vector3.zero);
		// The second build clears the old aircraft from the Engine world, and the new scene's
		// first frame is expected to reset the gate, the grounded state and the soft-hit count.
		Program.BuildFlight();
		Frames(1);
		Assert.True(CollisionSystem.allowGameToEnd);
		Assert.False(CollisionSystem.Grounded());
		Assert.Equal(0f, CollisionSystem.softHits);
	}

	[Fact]
	public void PauseHoldsTheAircraftAndResumeRestoresItsVelocity() {
		body.velocity = new Vector3(10, 0, 0);
		body.angularVelocity = new Vector3(1, 1, 1);
		Frames(1);
		GameUIManager.pausedMode = true;
		Frames(1);
		body.velocity = new Vector3(5, 0, 0);
		Frames(1);
		Assert.Equal((Vector3.zero, Vector3.zero), (body.velocity, body.angularVelocity));
		AudioSource radio = aircraft.GetComponent<PauseAirplane>().radioAudio;
		Assert.False(body.useGravity || radio.isPlaying);
		GameUIManager.pausedMode = false;
		Frames(1);
		Assert.Equal(new Vector3(10, 0, 0), body.velocity);
		Assert.True(body.useGravity && radio.isPlaying);
		GameUIManager.pausedMode = true;
		Frames(1);
		// Resetting while paused and then resuming is expected to leave the aircraft still instead
		// of giving back (10, 0, 0).
		aircraft.GetComponent<PauseAirplane>().Reset();
		GameUIManager.pausedMode = false;
		Frames(1);
		Assert.Equal(Vector3.zero, body.velocity);
	}
}
