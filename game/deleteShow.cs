/*
 * Destroys its own object once the Player-tagged object's z is more than 3 units past its own; if
 * none is found at start, Update never checks.
 */
using UnityEngine;

public class deleteShow : MonoBehaviour {

	GameObject  playerOb;
	PlayerController playerCtl;


	bool isDeleteOb;

	// Use this for initialization
	void Start () {
		playerOb = GameObject.FindGameObjectWithTag("Player");

		if(playerOb){


			playerCtl = playerOb.GetComponent<PlayerController>();

			isDeleteOb = false;
		}else{ 
			isDeleteOb = true;
		}

		
	
	}
	
	// Update is called once per frame
	void Update () {

		if(!isDeleteOb){
			if (playerCtl.transform.position.z - transform.position.z  > 3 ) {
				isDeleteOb = true;
				Destroy( this.gameObject );
			}
	
		}

	}
}
