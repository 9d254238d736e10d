using UnityEngine;

/// <summary>
/// Destroys its own object once the particle system stops, so each spawned effect removes itself.
/// </summary>
public class Particle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (gameObject.GetComponent<ParticleSystem> ().isStopped) {
			Destroy (gameObject);
		}
	}
}
