using UnityEngine;

public class ParticleToFront : MonoBehaviour {
    public string sortingLayerName = "Effects";
    public int sortingOrder;

    // Use this for initialization
    void Start () {
        GetComponent<Renderer>().sortingLayerName = sortingLayerName;

        //### Override all the Children's Sorting Layer
        foreach (Transform child in transform)
        {
            // Needs a Renderer on every direct child; grandchildren are left unchanged.
            child.gameObject.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            child.gameObject.GetComponent<Renderer>().sortingOrder = sortingOrder;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
