// Stand-in for the mesh exploder asset: prints where it would explode.
using UnityEngine;

public class ExploderObject : MonoBehaviour {
	public void Explode() {
		Debug.Log("explode at " + transform.position);
	}
}
