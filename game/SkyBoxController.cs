using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component currently has no effect.
/// </summary>
public class SkyBoxController : MonoBehaviour {

	private void Start () {

	}
		
	// Update is called once per frame
	void Update () {
	}


}
