using UnityEngine;

public class wheelScript : MonoBehaviour {

	public GameObject wheel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 10 degrees every frame, so spin speed follows frame rate.
		wheel.transform.Rotate(new Vector3(0, -10  , 0), 10f);
	}
}
