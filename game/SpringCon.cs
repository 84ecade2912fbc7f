using UnityEngine;

public class SpringCon : MonoBehaviour {



	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// Prints this object's height only when the entering collider is tagged "Player".
	/// </summary>
	void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Player"){
			print(this.GetComponent<Transform>().position.y);
		}
	}

}
