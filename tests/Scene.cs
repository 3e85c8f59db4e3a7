using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every test starts from: a fresh settings folder, a 1280×720 screen and the printed
/// output caught, then frames and touches as the engine would give them.
/// </summary>
public abstract class Scene {
	protected readonly StringWriter output = new StringWriter();

	protected Scene() {
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Screen.width = 1280;
		Screen.height = 720;
		Console.SetOut(output);
	}

	protected static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	protected static void Touches(params (float x, float y, TouchPhase phase)[] fingers) {
		Input.touches = fingers.Select((f, i) => new Touch { position = new Vector2(f.x, f.y), phase = f.phase, fingerId = i }).ToArray();
	}

	protected static void Same(Quaternion expected, Quaternion actual) {
		float sign = expected.w * actual.w + expected.x * actual.x + expected.y * actual.y + expected.z * actual.z < 0 ? -1 : 1;
		Assert.Equal(new[] { expected.x, expected.y, expected.z, expected.w }, new[] { sign * actual.x, sign * actual.y, sign * actual.z, sign * actual.w }, (a, b) => Math.Abs(a - b) < 1e-3);
	}
}
