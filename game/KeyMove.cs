using UnityEngine;

[System.Serializable]
public class KeyMove : MonoBehaviour {
	// Use this for initialization
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Right-multiplying turns about local axes; full input at 60 fps turns 0.5 degrees per
		// frame.
		transform.rotation = transform.rotation * Quaternion.AngleAxis(Input.GetAxis("Horizontal") * 30f * Time.deltaTime, new Vector3(0f, 0f, 1f));
		transform.rotation = transform.rotation * Quaternion.AngleAxis(Input.GetAxis("Vertical") * 30f * Time.deltaTime, new Vector3(1f, 0f, 0f));
	}

	public virtual void Main () {
	}
}
