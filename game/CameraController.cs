/*
 * Keeps the camera at the offset from target it had at Start, easing toward that spot each frame
 * by followSpeed times deltaTime. Once isPlayerDead is set, it keeps following for about 0.03
 * seconds and then stops moving.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	private Vector3 diff;
	public GameObject target;
	
	public float followSpeed;
	public float timerEnd;
	public bool isPlayerDead;
	
	
	void Start (){
		diff = target.transform.position - transform.position;
		isPlayerDead = false;
		timerEnd = 0.03f;
	}
	
	void LateUpdate () {
		if(isPlayerDead){
			timerEnd -= Time.deltaTime;
			if(timerEnd <0f){
				return;
			}
		}
		// Vector3.Lerp clamps its factor to 1, so when followSpeed times deltaTime reaches 1 the
		// camera snaps straight to the offset position.
		transform.position = Vector3.Lerp (transform.position, (target.transform.position - diff),
		                                   Time.deltaTime * followSpeed);
	}
}
