// Stand-in for the effects asset's spawn pool: instances of each effect, made on first use, handed out in turn.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem {
	static readonly Dictionary<GameObject, Queue<GameObject>> pools = new Dictionary<GameObject, Queue<GameObject>>();

	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject) {
		if (!pools.TryGetValue(sourceObj, out Queue<GameObject> pool)) {
			pools[sourceObj] = pool = new Queue<GameObject>();
			for (int i = 0; i < 3; i++) {
				GameObject copy = new GameObject(sourceObj.name);
				copy.SetActive(false);
				pool.Enqueue(copy);
			}
		}
		GameObject next = pool.Dequeue();
		pool.Enqueue(next);
		if (activateObject) next.SetActive(true);
		return next;
	}
}
