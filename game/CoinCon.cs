/*
 * Turns off a coin's gravity on its second Update. When the coin enters a trigger tagged Stage, it
 * moves 1000 times that frame's deltaTime along its local negative z.
 */
using UnityEngine;

public class CoinCon : MonoBehaviour {

	private int timeRigidBody;
	
	void Start () {
		timeRigidBody = 2;
	}
	// Update is called once per frame
	void Update () {
		timeRigidBody--;
		// The counter goes 2, 1, 0, so gravity is switched off once, on the second frame.
		if(timeRigidBody == 0){
			transform.GetComponent<Rigidbody>().useGravity = false;
		}
	}		

	void OnTriggerEnter (Collider col) {
		// 地面と接触判定
		if (col.gameObject.tag == "Stage")
		{
			print ("TEST COIN EN");
			transform.Translate(0f,0f,-1000f * Time.deltaTime);
		}
	}
}
