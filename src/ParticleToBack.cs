using UnityEngine;

public class ParticleToBack : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Only this object's renderer moves; children keep their layers.
        GetComponent<Renderer>().sortingLayerName = "Background";        
	}
	
}
