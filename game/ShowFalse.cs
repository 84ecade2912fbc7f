using UnityEngine;

public class ShowFalse : MonoBehaviour {

	public GameObject dust;

	// Use this for initialization
	void Start () {
		// Hides dust as the scene starts, so dust must be assigned beforehand.
		ShowDustFalse ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ShowDustFalse(){
		dust.SetActive (false);
	}
}
