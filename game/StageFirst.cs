using UnityEngine;

public class StageFirst : MonoBehaviour {
	public GameConroller gameCtl;
	public GameObject startGate;
	public GameObject stageFirst;

	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys the start gate and the first stage once distance goes past 100; Destroy runs
		// again every frame after that, on references that are already destroyed.
		if (gameCtl.distance > 100) {
			Destroy (startGate);
			Destroy (stageFirst);
		}
	}
}
