/*
 * Keeps the camera at its starting offset from a target, easing toward that spot every frame.
 */
using UnityEngine;

public class TitleCameraController : MonoBehaviour {
	private Vector3 diff;

	public GameObject target; //追いカメラ
	public float followSpeed;

	void Start () {
			diff = target.transform.position - transform.position;
	}

	// Update is called once per frame
	void LateUpdate () {
			// t = deltaTime * followSpeed; with followSpeed 5 at 60 fps, about 8% of the gap
			// closes each frame.
			transform.position = Vector3.Lerp(transform.position, target.transform.position - diff, Time.deltaTime * followSpeed);
	}
}
