/*
 * Builds the flight or the menu scene in a freshly emptied Engine world, then reads standard input
 * one command per line until input ends or a line reads quit. A touch line replaces the touches
 * that every later frame sees, and a frames line advances the engine and prints a state line. In
 * the flight scene the other commands set the aircraft's velocity, send it collision messages or
 * set the pause flag. Start runs only inside a frame, so everything the builders wire up is in
 * place before any Start. At the end Engine.Quit runs the OnDisable handlers before the final
 * state is printed.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the flight or the menu scene from the game's classes, as the
/// editor's scene would, and feeds it touches, contacts and frames read from standard input.
/// </summary>
public static class Program {
	/// <summary>
	/// Builds the flight scene and returns the aircraft.
	/// </summary>
	public static GameObject BuildFlight() {
		// Load empties the world first. Without it a second build, as one test makes, would leave
		// the old cockpit camera first in line for GameObject.Find.
		Engine.Load();
		new GameObject("Game UI").AddComponent<GameUIManager>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("Exploder").AddComponent<ExploderObject>();
		new GameObject("Ground") { tag = "Ground" };
		GameObject aircraft = new GameObject("Aircraft");
		aircraft.AddComponent<Rigidbody>();
		CollisionSystem collisions = aircraft.AddComponent<CollisionSystem>();
		// All of these fields are set before any Engine.Frame, and Engine.Frame is the only place
		// Start runs.
		collisions.collisionAudio = Audio(aircraft, "collision");
		collisions.groundAudio = Audio(aircraft, "ground");
		collisions.dynamics = Child(aircraft, "Dynamics");
		collisions.model = Child(aircraft, "Model");
		// The originals are inactive, so GameObject.Find passes them over; a search by the same
		// name reaches an active copy instead, if one exists.
		collisions.hardHitEffect = Effect("HardHitEffect");
		collisions.mediumHitEffect = Effect("MediumHitEffect");
		collisions.softHitEffect = Effect("SoftHitEffect");
		collisions.hardHitSound = new AudioClip { name = "hardHit" };
		collisions.mediumHitSound = new AudioClip { name = "mediumHit" };
		collisions.softHitSound = new AudioClip { name = "softHit" };
		PauseAirplane pause = aircraft.AddComponent<PauseAirplane>();
		pause.radioAudio = Audio(aircraft, "radio");
		// The radio plays on awake.
		pause.radioAudio.Play();
		GameObject cockpit = Child(aircraft, "Cockpit Camera");
		cockpit.AddComponent<Camera>();
		cockpit.AddComponent<CockpitCamOBRAZO>().CameraActive = true;
		return aircraft;
	}

	/// <summary>
	/// Builds the menu scene and returns the menu object.
	/// </summary>
	public static GameObject BuildMenu() {
		Engine.Load();
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<AudioSource>().clip = new AudioClip { name = "click" };
		UIToolkit toolkit = menu.AddComponent<UIToolkit>();
		menu.AddComponent<SetupMenuManager>().setupToolkit = toolkit;
		menu.AddComponent<MainMenuManager>().mainToolkit = toolkit;
		GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<SoundManager>().music = Audio(mainCamera, "music");
		return menu;
	}

	/// <summary>
	/// Each call adds one more AudioSource, so GetComponent&lt;AudioSource&gt;() on the aircraft
	/// gives the collision source; callers keep the returned reference instead.
	/// </summary>
	static AudioSource Audio(GameObject owner, string clip) {
		AudioSource source = owner.AddComponent<AudioSource>();
		source.clip = new AudioClip { name = clip };
		return source;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Effect(string name) {
		// Effects are prefabs, not in the scene: the spawn pool makes the instances.
		GameObject effect = new GameObject(name);
		effect.SetActive(false);
		return effect;
	}

	/// <summary>
	/// Runs "flight" (the default) or "menu", one input line at a time, then quits.
	/// </summary>
	public static void Main(string[] args) {
		bool flight = args.FirstOrDefault() != "menu";
		GameObject scene = flight ? BuildFlight() : BuildMenu();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				// A false from Run and a number, word-count or phase-name error all print the same
				// message, and reading goes on with the next line.
				if (w.Length > 0 && !Run(flight, scene, w)) Console.WriteLine("cannot read: " + line);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine("cannot read: " + line);
			}
		}
		Engine.Quit();
		Console.WriteLine("quit: " + State(flight, scene));
	}

	static bool Run(bool flight, GameObject scene, string[] w) {
		// After touch the words come in threes (x, y and phase per finger). For example, "touch
		// 640 360 began 700 300 moved" has 7 words and gives fingers 0 and 1; a bare touch clears
		// all touches.
		if (w[0] == "touch" && w.Length % 3 == 1) {
			// fingerId is the finger's slot on the line, so a finger keeps its id only while it
			// stays in the same slot.
			Input.touches = Enumerable.Range(0, w.Length / 3).Select(i => new Touch {
				position = new Vector2(F(w[3 * i + 1]), F(w[3 * i + 2])),
				phase = Enum.Parse<TouchPhase>(w[3 * i + 3], true),
				fingerId = i }).ToArray();
		} else if (w[0] == "frames" && w.Length == 2) {
			// At 0.02 s a frame, frames 50 is one second; a count of zero or less prints the state
			// without running a frame.
			for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame();
			Console.WriteLine(State(flight, scene));
		} else if (!flight) {
			return false;
		} else if (w[0] == "speed") {
			scene.GetComponent<Rigidbody>().velocity = V(w, 1);
		} else if (w[0] == "hit") {
			// A hit line is hit, a tag, then relative velocity, normal and point as words 2–4, 5–7
			// and 8–10.
			ContactPoint contact = new ContactPoint { normal = V(w, 5), point = V(w, 8) };
			scene.SendMessage("OnCollisionEnter", new Collision { gameObject = Tagged(w[1]), relativeVelocity = V(w, 2), contacts = new[] { contact } });
		} else if (w[0] == "stay" || w[0] == "leave") {
			scene.SendMessage(w[0] == "stay" ? "OnCollisionStay" : "OnCollisionExit", new Collision { gameObject = Tagged(w[1]) });
		} else if (w[0] == "pause" || w[0] == "resume") {
			GameUIManager.pausedMode = w[0] == "pause";
		} else {
			return false;
		}
		return true;
	}

	static float F(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static Vector3 V(string[] w, int at) => new Vector3(F(w[at]), F(w[at + 1]), F(w[at + 2]));

	/// <summary>
	/// With no active object of that tag, one is made, and later lines then find and reuse it.
	/// </summary>
	static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag) ?? new GameObject(tag) { tag = tag };

	static string State(bool flight, GameObject scene) => flight ? FlightState(scene) : MenuState(scene);

	static string FlightState(GameObject aircraft) {
		Rigidbody body = aircraft.GetComponent<Rigidbody>();
		CollisionSystem collisions = aircraft.GetComponent<CollisionSystem>();
		return $"cockpit {GameObject.Find("Cockpit Camera").transform.rotation} main {Camera.main.transform.rotation}"
			+ $" velocity {body.velocity} gravity {body.useGravity} soft hits {CollisionSystem.softHits} medium hits {CollisionSystem.medHits}"
			+ $" grounded {CollisionSystem.Grounded()} crashed {GameUIManager.planeHasCrashed}"
			+ $" ground audio {collisions.groundAudio.isPlaying} {collisions.groundAudio.volume:0.00}"
			+ $" radio {aircraft.GetComponent<PauseAirplane>().radioAudio.isPlaying} model {collisions.model.activeSelf}";
	}

	static string MenuState(GameObject menu) {
		// Sprites at alpha zero are left out. touch marks the sprites that are not disabled, the
		// only ones UIToolkit hands touches to.
		var shown = menu.GetComponent<UIToolkit>().sprites.Where(s => s.alpha > 0).Select(s => $"{s.image} {s.alpha:0.00}{(s.disabled ? "" : " touch")}");
		return string.Join(", ", shown) + $" | Controls {PreviewLabs.PlayerPrefs.GetBool("Controls")} Music {PreviewLabs.PlayerPrefs.GetBool("Music")}"
			+ $" Sound {PreviewLabs.PlayerPrefs.GetBool("Sound")} TiltSensitivity {PreviewLabs.PlayerPrefs.GetFloat("TiltSensitivity", .7f):0.00}"
			+ $" music muted {GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SoundManager>().music.mute}";
	}
}
