/*
 * Spins the object 8 degrees each frame around its y axis. When the saved isSoundOff preference is
 * 1, Start stops the fan's AudioSource.
 */
using UnityEngine;

public class FanCon : MonoBehaviour {

	public GameObject fanOb;

	void Start () {
		int tmpSoundOff = PlayerPrefs.GetInt("isSoundOff");
		if(tmpSoundOff == 1){
			fanOb.GetComponent<AudioSource>().Stop();
		}
		
	}
	
	void Update () {
		transform.Rotate (new Vector3(0f,8f,0f), 8f);
	}
}
