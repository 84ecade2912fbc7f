using UnityEngine;
using UnityEngine.SceneManagement;

public class PassMainSc : MonoBehaviour {
   
	
	// Use this for initialization
	void Start () {
		
		// The start scene only forwards to the scene named Main.
		SceneManager.LoadScene ("Main");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
