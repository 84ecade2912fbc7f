/*
 * Runs one rival racer on a CharacterController. Each frame it matches its forward speed to the
 * player's, applies gravity and knockback, steers sideways around walls found by raycasts, and
 * moves. Start finds the player, stage generator, game controller, camera and sound objects by
 * tag. Kill spends one of a limited stock of revivals; while the rival is dead, Update waits out a
 * timer and then drops it back beside the player from above. Collisions push the player or other
 * rivals with a force chosen by weight and report deaths to the commentary.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour {

	private CharacterController controller;
	private Transform playerTrans;
	private PlayerController playerCtl;
	
	public GameObject hitTip;
	public GameObject stage;
	public GameObject broad;
	public GameObject cameraOb;
	public GameObject gameCtlOb;
	public GameConroller gameCtl;
	
	/// <summary>
	/// Velocity in the rival's local space; Update turns it into world space with
	/// TransformDirection before moving.
	/// </summary>
	public Vector3 moveDirection = Vector3.zero;
	/// <summary>
	/// Knockback set by other controllers on collision and added to moveDirection every frame while
	/// timeCollision is not negative.
	/// </summary>
	public Vector3 moveDirectionHit = Vector3.zero;
	public Animator animator;

	/// <summary>
	/// Start adds two zeros and each Stage hit appends a height and drops the oldest, so the list
	/// always holds two entries.
	/// </summary>
	public List<float> flatYList = new List<float>();

	public float gravity ;
	public float speedZ ;
	private float speedZPlus;
	public float speedJump ;
	public float accelerationZ;
	
	public int countJump;
	public bool isJump;
	/// <summary>
	/// Vertical speed after gravity, kept so the next landing can choose a bounce height from how
	/// fast the rival fell.
	/// </summary>
	public float lastMoveY;
	public float lastFlatY;
	public bool isDead;
	public bool isJumpWait;

	/// <summary>
	/// timerJump counts seconds since the last jump; a press within timerWait (0.12 s) of it allows
	/// a third jump.
	/// </summary>
	public float timerJump;
	public float timerWait;
	/// <summary>
	/// Counts down by the player time step; other controllers set it to 0.06 to start a knockback.
	/// </summary>
	public float timeCollision;
	/// <summary>
	/// Negative means no dodge is running; a dodge sets it to 0.5 seconds of sideways steering.
	/// </summary>
	private float timeAvoid;
	private string avoidDirection;

	public float weight;
	public int charNum;

	private List <GameObject> hitList = new List<GameObject>();


	/// <summary>
	/// Set by wall triggers so the next Update calls Jump; Jump clears it.
	/// </summary>
	private bool isClickJump;
	private float timeDelta;
	/// <summary>
	/// Seconds since the rival last touched ground; more than 5 kills it.
	/// </summary>
	private float groundTime;
	private float aniEffTime;
	private float jumpTimeLimit;

	//復活関係
	private int revivalCnt;
	private float timerRevial;
	private float timerRevialReset;

	//回避関係
	private int avoidType;

	/// <summary>
	/// True while a dodge is running, which blocks new wall scans.
	/// </summary>
	private bool rayCheck;
	/// <summary>
	/// Frames left until the next wall scan.
	/// </summary>
	private int rayCheckCnt;

	public StageGenerator sgGene;
	public CameraController cameraCtl;
	private GameObject people;

	public GameObject soundOb;
	public SoundController soundCtl;

	public bool IsDead() { return isDead; }


	
	// Use this for initialization
	void Start () {
		// Each FindGameObjectWithTag below needs an object with that tag in the scene, or the next
		// line fails on null.
		controller = GetComponent<CharacterController>();
		animator = GetComponent<Animator>();
		animator.SetTrigger("run");

		playerTrans = GameObject.FindGameObjectWithTag ("Player").transform;	
		playerCtl = playerTrans.GetComponent<PlayerController>();

		flatYList.Add (0f);
		flatYList.Add (0f);

		isDead = false;
		animator.SetBool("dead",false);
		timerWait = 0.12f;

		stage = GameObject.FindGameObjectWithTag ("StageGene");
		sgGene = stage.GetComponent<StageGenerator>();

		people = GameObject.FindGameObjectWithTag ("PeopleBody");

		gameCtlOb = GameObject.FindGameObjectWithTag ("GameController");
		gameCtl = gameCtlOb.GetComponent<GameConroller> ();

		cameraOb = GameObject.FindGameObjectWithTag ("MainCamera");
		cameraCtl = cameraOb.GetComponent<CameraController>();

		soundOb = GameObject.FindGameObjectWithTag ("SoundCtl");
		soundCtl = soundOb.GetComponent<SoundController> ();

		// Replaced with gameCtl.timePlayer at the start of each Update.
		timeDelta = Time.deltaTime;
		groundTime = 0f;
		aniEffTime = 0f;
		jumpTimeLimit = 0f;

		isClickJump = false;

		//キャラによって復活数が違う
		revivalCnt = getRand() % 10 + 10;

		timerRevial = 3f;
		timerRevialReset = 3f;

		// Gives 0 to 3; only 2 is tested, where the rival always looks for a side to dodge a Wall.
		avoidType = getRand() % 4;

		rayCheck = false;
		// The first wall scan happens 60 frames after Start.
		rayCheckCnt = 60;

		// Starts with no dodge running.
		timeAvoid = -1f;
	}

	/// <summary>
	/// Spends a revival and sets a respawn delay of 3 to 7 whole seconds. It also spawns the hit
	/// effect at the rival's position and hands the death to the commentary on broad.
	/// </summary>
	private void Kill ()
	{
		// Once the count reaches 0, Update no longer revives the rival, so it stays dead.
		revivalCnt--;
		soundCtl.PlaySe ("dead" + charNum);
		broad.GetComponent<BroadCastController>().getBroadcastEnemyDead(charNum);
		timerRevial = getRand() % 5 + 3;
		isDead = true;
		animator.SetBool ("dead", true);
		hitAnimation(transform.position.x,transform.position.y,transform.position.z);
	}

	/// <summary>
	/// Sets speedZ from the z gap to the player. Behind by more than 0.5 it adds 0.8 to 1.6; ahead
	/// by more than 0.3 it subtracts 0.2 to 1.0. Example: player 1.8 ahead meets the second test,
	/// so speedZ is the player's speed plus 1.2. The last test is reached only for a lead of 0.1 to
	/// 0.5 for the player, and it subtracts 0.1.
	/// </summary>
	private void setSpeed ()
	{
		Vector3 playerPos = playerCtl.transform.position;

		if (playerPos.z - transform.position.z > 2.0f) {
			speedZ = playerCtl.speedZ+1.6f;
		} else if (playerPos.z - transform.position.z > 1.5f) {
			speedZ = playerCtl.speedZ+1.2f;
		} else if (playerPos.z - transform.position.z > 0.5f) {
			speedZ = playerCtl.speedZ+0.8f;
		} else if (transform.position.z-playerPos.z > 3.0f) {
			speedZ = playerCtl.speedZ-1.0f;
		} else if (transform.position.z-playerPos.z > 2.0f) {
			speedZ = playerCtl.speedZ-0.8f;
		} else if (transform.position.z-playerPos.z > 1.0f) {
			speedZ = playerCtl.speedZ-0.6f;
		} else if (transform.position.z-playerPos.z > 0.5f) {
			speedZ = playerCtl.speedZ-0.4f;
		} else if (transform.position.z-playerPos.z > 0.3f) {
			speedZ = playerCtl.speedZ-0.2f;
		} else if (playerPos.z - transform.position.z > 0.1f) {
			speedZ = playerCtl.speedZ-0.1f;
		} else {
			speedZ = playerCtl.speedZ;				
		}
	}

	/// <summary>
	/// Jump speed is the constant 5.9.
	/// </summary>
	private void GetJumpSpeed ()
	{
		speedJump = 5.9f;
	}

	// Update is called once per frame
	void Update () {

		// Rival time comes from the game controller rather than Time.deltaTime, though the dodge
		// step below still uses Time.deltaTime.
		timeDelta = gameCtl.timePlayer;

		// While the player is dead every rival freezes, including its revival timer.
		if(playerCtl.IsDead()) return;

		if (isDead) {
			timerRevial -= timeDelta;
			// Revival keeps the dead rival's counters running until the timer passes zero with
			// revivals left.
			if(timerRevial < 0f && revivalCnt > 0 && isDead){
				timerRevial = timerRevialReset;
				isDead = false;
				animator.SetTrigger("run");
				animator.SetBool("dead",false);
				// groundTime keeps rising while the rival is dead, so it is reset here before the
				// five-second check below.
				groundTime =0f;

				// The rival is placed 10 units above the player and 0.6 behind, then the downward
				// ray drops it onto the first surface below.
				transform.position = new Vector3(playerTrans.position.x, playerTrans.position.y + 10f,playerTrans.position.z - 0.6f);
				RaycastHit hit;

				if (Physics.Raycast(transform.position,Vector3.down,out hit,Mathf.Infinity))
				{			
					transform.position  = new Vector3( transform.position.x, hit.point.y, transform.position.z);
				}

			}

		}

		// Being off the ground for more than 5 seconds counts as a fall.
		if (!isDead && groundTime > 5f) {
			isDead = true;
			print("DOWN_KILL");
			Kill();
			return;
		}


		timerJump += timeDelta;
		jumpTimeLimit += timeDelta;
		groundTime += timeDelta;
		aniEffTime += timeDelta;

		setSpeed ();

		// Timers and speed advance while the rival is dead, but movement stops here.
		if (isDead) return;

		// Landing resets the jump count and tilts the body forward.
		if (controller.isGrounded) {
			countJump = 0;
			groundTime = 0f;
			transform.rotation = Quaternion.Euler(10f, 0f, 0f);

			if (charNum == 1 || charNum == 4 ||charNum == 7){
				people.transform.rotation = Quaternion.Euler(274.9052f, 179.8179f, 89.99993f);
			}


			// The bounce depends on how fast the rival fell. Example: lastMoveY of -16 fails the
			// -20 test and passes the -15 test, so the rival bounces at 4 and tilts to -14
			// degrees.
			if (isJump) {
				if (lastMoveY < -20f) {
					moveDirection.y = 7f;
					transform.rotation = Quaternion.Euler(new Vector3(-18f, 0f, 0f));
				} else if (lastMoveY < -15f) {
					moveDirection.y = 4f;
					transform.rotation = Quaternion.Euler(new Vector3(-14f, 0f, 0f));
				} else if (lastMoveY < -12f) {
					moveDirection.y = 3f;
					transform.rotation = Quaternion.Euler(new Vector3(-10f, 0f, 0f));
				} else {
					moveDirection.y = 2f;
					transform.rotation = Quaternion.Euler(new Vector3(-6f, 0f, 0f));

				}

				animator.SetTrigger("land");
				isJump = false;
				animator.SetBool ("jump", false);
			}
		}


		// A wall trigger or the d key makes the rival try a jump.
		if (Input.GetKeyDown("d") || isClickJump) {
			Jump ();
		}
		// The k key kills the rival directly, outside any collision.
		if (Input.GetKeyDown("k")){
			print("BUTTON_KILL");
			Kill();
		}

		//最大速度まで加速
		float detectMove = moveDirection.z + accelerationZ * timeDelta;
		//最大速度を超えないように
		moveDirection.z = Mathf.Clamp(detectMove, 0f, speedZ);


		// Apply gravity

		moveDirection.y -= gravity * timeDelta;
		// Stored after gravity so the landing branch next frame can read the fall speed.
		lastMoveY = moveDirection.y;

		timeCollision -= timeDelta;

		// Knockback is added every frame while the timer lasts, so it builds up over the 0.06
		// seconds. Afterwards only x is cleared, and z is clamped to speedZ again next frame.
		if (timeCollision >= 0f) {
			moveDirection.x +=moveDirectionHit.x;
			moveDirection.y +=moveDirectionHit.y;
			moveDirection.z +=moveDirectionHit.z;
			
		} else {
			moveDirection.x = 0f;
		
		}

		// A scan runs only when this reaches 0 with no dodge in progress, then the count restarts
		// at 60.
		rayCheckCnt--;

		if(timeAvoid < 0f && !rayCheck  && rayCheckCnt <= 0){
			rayCheckCnt = 60;
		RaycastHit hitFront ,hitRight,hitLeft;
		// Rays start 0.4 units above the rival's position and reach 4 units.
		Vector3 pos = new Vector3 (transform.position.x, transform.position.y+0.4f, transform.position.z);
		Vector3 dir = transform.forward;
		Vector3 right = transform.right;
		// left is fixed world negative x, while right follows the transform.
		Vector3 left = new Vector3 (-1f, 0f, 0f);
		float rightDistance = 0f;
		float leftDistance = 0f;

		// A player beside the rival is ignored 1 time in ignorePlayerOdds. That needs tip index
		// above 2, so 6 never applies. Indices 3-4 give 1 in 5 and 9+ give 1 in 2.
		int ignorePlayerOdds = 6;
		if (sgGene.currentTipIndex < 3) {
			ignorePlayerOdds = 6;			
		} else if (sgGene.currentTipIndex < 5) {
			ignorePlayerOdds = 5;
		} else if (sgGene.currentTipIndex < 7) {
			ignorePlayerOdds = 4;		
		} else if (sgGene.currentTipIndex < 9) {
			ignorePlayerOdds = 3;
		} else {
			ignorePlayerOdds = 2;
		}

		if (Physics.Raycast(pos, dir ,out hitFront, 4.0f)) {
			// A WallNoJump ahead always starts a dodge. A side distance left at 0 means either no
			// hit within 4 units or a player the rival chose to ignore, and both count as an open
			// side.
			if(hitFront.collider.gameObject.tag == "WallNoJump"){
				if(Physics.Raycast(pos, right ,out hitRight, 4.0f)) {
					rightDistance = hitRight.distance;
					if(hitRight.collider.gameObject.tag == "Player"){
						if(getRand() % ignorePlayerOdds == 0 && sgGene.currentTipIndex > 2){
							rightDistance = 0f;
						}
					}

				}
				if(Physics.Raycast(pos, left ,out hitLeft, 4.0f)) {
					leftDistance = hitLeft.distance;
					if(hitLeft.collider.gameObject.tag == "Player"){
						if(getRand() % ignorePlayerOdds == 0 && sgGene.currentTipIndex > 2){
							leftDistance = 0f;
						}
					}
				}				
				// An open side is chosen first, with a coin flip when both are open; otherwise the
				// rival turns toward the farther hit. Example: right 3.1 and left 1.2 give R.
				if(rightDistance == 0 && leftDistance ==0){
					if(getRand() % 2 == 0){
						avoidDirection = "R";
					}else{
						avoidDirection = "L";
					}
				}else if(rightDistance == 0){
					avoidDirection = "R";
				}else if(leftDistance == 0){
					avoidDirection = "L";
				}else if(rightDistance >= leftDistance){
					avoidDirection = "R";
				}else {
					avoidDirection = "L";
				}
				timeAvoid = 0.5f;
				rayCheck = true;
			}else if(hitFront.collider.gameObject.tag == "Wall"){
				// A plain Wall is checked for a side only when avoidType is 2 or 1 time in 5.
				// Otherwise timeAvoid is still set, so the steering uses the previous
				// avoidDirection, and goes right when none was ever set.
				if(avoidType == 2 || getRand() %5 ==0){
				if(Physics.Raycast(pos, right ,out hitRight, 4.0f)) {
					rightDistance = hitRight.distance;
						if(hitRight.collider.gameObject.tag == "Player"){
							if(getRand() % ignorePlayerOdds == 0 && sgGene.currentTipIndex > 2){
								rightDistance = 0f;
							}
						}
				}				
				if(Physics.Raycast(pos, left ,out hitLeft, 4.0f)) {
					leftDistance = hitLeft.distance;
							if(hitLeft.collider.gameObject.tag == "Player"){
								if(getRand() % ignorePlayerOdds == 0 && sgGene.currentTipIndex > 2){
									leftDistance = 0f;
								}
							}
				}

				if(rightDistance == 0 && leftDistance ==0){
					if(getRand() % 2 == 0){
						avoidDirection = "R";
					}else{
						avoidDirection = "L";
					}
				}else if(rightDistance == 0){
					avoidDirection = "R";
				}else if(leftDistance == 0){
					avoidDirection = "L";
				}else if(rightDistance >= leftDistance){
					avoidDirection = "R";
				}else {
					avoidDirection = "L";
				}
				}
				timeAvoid = 0.5f;
				rayCheck = true;
			}
		}

		}

		// Every frame of a dodge adds a random sideways speed toward the chosen side.
		if(timeAvoid >0f){
			int calc = 1; //R
			if(avoidDirection == "L"){
				calc = -1; //L
			}
			int rndAvoid = getRand()%6;

			// rndAvoid 0 to 5 gives a factor of 0.3 to 0.8. Example: 0.5 times 170 times a frame
			// of 0.016 adds 1.36 to x. x is zeroed each frame at the knockback step when no
			// knockback is active, so this does not build up.
			moveDirection.x += (rndAvoid*0.1f+0.3f) *170f * Time.deltaTime* calc;
			timeAvoid -= timeDelta;

			// Ending the dodge allows a new scan once rayCheckCnt also reaches 0.
			if(timeAvoid <0f){
				rayCheck = false;
			}

		}

		Vector3 globalDirection = transform.TransformDirection(moveDirection);
		// Move the controller
		controller.Move(globalDirection * timeDelta);
		
		// Grounded vertical speed is cleared so gravity does not build up while running.
		if (controller.isGrounded) {
			moveDirection.y = 0f;
		}


		if (!isDead) {
			animator.SetBool ("run", moveDirection.z > 0f);
		}
		// gravity is forced to 32 at the end of every frame, so any other value lasts one frame at
		// most.
		gravity = 32f;
	}

	/// <summary>
	/// Sets a flag only; the jump happens in the next Update through Jump.
	/// </summary>
	private void ClickJump () {
		isClickJump = true;
	}

	/// <summary>
	/// Allows two jumps before landing, plus a third only when it comes within timerWait of the
	/// previous jump while still airborne. Example: jumps one and two set countJump to 2; another
	/// press 0.1 seconds later sets isJumpWait, so countJump becomes 3. Landing resets the count to
	/// 0.
	/// </summary>
	public void Jump () {
		isClickJump = false;
		if(IsDead()) return;

		isJumpWait = false;
		if(isJump && !isDead && timerJump <= timerWait){
			isJumpWait = true;
		}

		if (countJump < 2) {
			jumpTimeLimit= 0f;
			isJump = true;
			timerJump = 0f;
			GetJumpSpeed();
			moveDirection.y = speedJump;
			transform.rotation = Quaternion.Euler(new Vector3(-34f, 0f, 0f));
			animator.SetBool ("jump", true);
			countJump++;
		} else if (isJumpWait && countJump == 2) {
			jumpTimeLimit= 0f;
			isJump = true;
			timerJump = 0f;
			GetJumpSpeed();
			moveDirection.y = speedJump;
			transform.rotation = Quaternion.Euler(new Vector3(-34f, 0f, 0f));
			animator.SetBool ("jump", true);
			countJump++;
		}

	}

	/// <summary>
	/// Forced bounce used when another body lands on this rival: upward speed 7, with no change to
	/// countJump. setSpeed replaces the speedZ of 6 on the next Update.
	/// </summary>
	public void JumpFreeStamp () {
		isClickJump = false;
		isJump = true;
		timerJump = 0f;
		moveDirection.y = 7f;
		speedZ = 6f;
		transform.rotation = Quaternion.Euler(new Vector3(-34f, 0f, 0f));
		animator.SetBool ("jump", true);

	}

	/// <summary>
	/// Touching a wall kills the rival. Hitting the player or another rival pushes it along the hit
	/// direction for 0.06 seconds.
	/// </summary>
	void OnControllerColliderHit (ControllerColliderHit hit) 
	{
		if (IsDead())	return;
		// 相手にぶつかった時の跳ね返り場所の判定。
		if (hit.gameObject.tag == "Wall" || hit.gameObject.tag == "WallNoJump") {
			if(!isDead){
				Kill ();
			}
		}
		if (hit.gameObject.tag == "Player") {
			Transform otherTrans = hit.collider.transform;
			PlayerController playerCtl = otherTrans.GetComponent<PlayerController> ();
			float pushSpeed = 10f;
			
			
			// For the player, weight 1 gives 7, weight 2 gives 10 and any other weight gives 15.
			// In the rival branch below, any weight other than 1 or 3 keeps 10.
			if (weight == 1f) {
				pushSpeed = 7f;
				soundCtl.PlaySe("colwin");
			} else if(weight == 2f){
				pushSpeed = 10f;
				soundCtl.PlaySe("colwin");
			}else {
				pushSpeed = 15f;
				soundCtl.PlaySe("collose");
			}
			
			playerCtl.timeCollision = 0.06f;
			
			playerCtl.moveDirectionHit.x = hit.moveDirection.x * pushSpeed;
			
			// A nearly vertical hit means one body landed on the other, so the target bounces
			// instead of taking vertical push.
			if(Mathf.Abs(hit.moveDirection.y)>0.99f){
				playerCtl.JumpFreeStamp();
				soundCtl.PlaySe("colwin");
			}else {
				playerCtl.moveDirectionHit.y = hit.moveDirection.y * pushSpeed;			
			}
			playerCtl.moveDirectionHit.z = hit.moveDirection.z * pushSpeed;
			
		}
		
		if (hit.gameObject.tag == "Enemy") {
			Transform otherTrans = hit.collider.transform;
			EnemyController enemyCtl = otherTrans.GetComponent<EnemyController> ();
			float pushSpeed = 10f;
			
			if (weight == 1f) {
				pushSpeed = 7f;
			} else if(weight == 3f){
				pushSpeed = 15f;
			}
			enemyCtl.timeCollision = 0.06f;
			enemyCtl.moveDirectionHit.x = hit.moveDirection.x * pushSpeed;
			
			if(Mathf.Abs(hit.moveDirection.y)>0.99f){
				enemyCtl.JumpFreeStamp();
			}else {
				enemyCtl.moveDirectionHit.y = hit.moveDirection.y * pushSpeed;			
			}
			enemyCtl.moveDirectionHit.z = hit.moveDirection.z * pushSpeed;
		}
		// Records the height of the stage piece touched and drops the oldest entry, keeping two
		// heights.
		if (hit.gameObject.tag == "Stage") {
			flatYList.Add(hit.gameObject.transform.position.y);
			flatYList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Keeps only the newest effect in hitList; the older reference is removed from the list
	/// without destroying its object.
	/// </summary>
	private void hitAnimation (float charX, float charY, float charZ){
		if (hitList.Count > 0) {
			hitList.RemoveAt(0);
		}

		GameObject hitCol = (GameObject) Instantiate(hitTip, new Vector3(charX,charY+ 0.6f,charZ), Quaternion.identity);

		hitList.Add(hitCol);
	}

	/// <summary>
	/// Wall triggers ask for a jump on the next Update; reaching StageEnd kills a living rival.
	/// </summary>
	void OnTriggerEnter (Collider col)
	{
		// 地面と接触判定
		switch (col.gameObject.tag) {
		case "Wall":
			ClickJump ();
			break;
		case "WallNoJump":
			ClickJump ();
			break;
		case "StageEnd":
			if(!isDead){
				print ("STAGEEND_KILL");
				Kill();
			}
			break;
		}
	}

	void OnTriggerStay (Collider col)
	{
	}

	/// <summary>
	/// The upper bound is excluded, so the result is a non-negative int and each % n gives 0 to
	/// n-1.
	/// </summary>
	private int getRand ()
	{
		return Random.Range (0, int.MaxValue);
	}
}
