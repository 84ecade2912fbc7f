/*
 * Builds an endless downhill course ahead of a moving character and drives that character forward.
 * Each frame, Update speeds up and drops the CharacterController, then turns the character's z
 * into a tip index of 100 units. When that index plus preInstantiate passes the last built tip,
 * UpdateStage builds the missing tips in order through GenerateStage and trims the oldest ones.
 * GenerateStage places each tip below the one before, using the shared stageY, and fills it with
 * dust, two rows of rocks and raycast-placed trees, with all randomness drawn from getRand.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleMapGenerator : MonoBehaviour {

	/// <summary>
	/// Length of one tip along z; tip i is placed at z = i * 100.
	/// </summary>
	private const float StageTipSize = 100f;

	public GameObject[] treeTips;
	public GameObject rockTips;
	public GameObject dustTips;
	public Transform character;
	public CharacterController player;

	public GameObject[] stageTips;
	
	public int startTipIndex;
	/// <summary>
	/// Number of tips built ahead of the character's tip; at most preInstantiate + 1 tips are kept
	/// alive.
	/// </summary>
	public int preInstantiate;
	
	/// <summary>
	/// Highest tip index built so far; it only grows.
	/// </summary>
	private int currentTipIndex;

	/// <summary>
	/// Running height of the last tip; each new tip goes below it, so tips must be built once each
	/// in rising order, as UpdateStage does.
	/// </summary>
	private float stageY;


	private List<GameObject> generatedStageList = new List<GameObject>();
	/// <summary>
	/// Refilled with 11 entries when empty; each generated tip removes one.
	/// </summary>
	private List<int> mapList = new List<int>();

	public Vector3 moveDirection = Vector3.zero;
	private float accelerationZ;
	
	private float gravity;
	int tipNum;

	public int distance;

	private float cubuYSize = 20f;

	// Use this for initialization
	void Start () {
		// Starts one below startTipIndex so the first UpdateStage builds from startTipIndex.
		// Example: startTipIndex 0, preInstantiate 3 and character at z 0 give target 3, so tips 0
		// to 3 are built.
		currentTipIndex = startTipIndex - 1;


		stageY = 0f;
		accelerationZ = 15f;
		gravity = 4.8f;
	}
	
	// Update is called once per frame
	void Update () {

		// スピードの計算
		float acceleratedZ  = moveDirection.z + ( accelerationZ * Time.deltaTime );
		// Forward speed grows by 15 per second up to 4.1, while y gains 4.8 per second of downward
		// speed; the local vector is turned into world space before moving.
		moveDirection.z  = Mathf.Clamp( acceleratedZ, 0, 4.1f );
		moveDirection.y -= gravity * Time.deltaTime;
		Vector3 globalDirection = transform.TransformDirection( moveDirection );
		player.Move( globalDirection * Time.deltaTime );
		
		
		// ステージの作成
		int charaPositionIndex = (int)(character.position.z / StageTipSize);
		
		// 先読み
		if(charaPositionIndex + preInstantiate > currentTipIndex ) {
			// Example: z 250 gives index 2, and with preInstantiate 3 every tip up to 5 is wanted.
			UpdateStage(charaPositionIndex + preInstantiate);
		}
		
	}
	
	//　指定のIndexまでをキャッシュしておく
	void UpdateStage (int toTipIndex)
	{
		// Nothing to do if the target is already built.
		if (toTipIndex <= currentTipIndex)	return;

		JudgeCourse();
		
		// Appends in index order, so the front of the list always holds the oldest tip; afterwards
		// the list is cut back to preInstantiate + 1 from the front.
		for (int i = currentTipIndex + 1; i <= toTipIndex; i++) {
			GameObject go = GenerateStage(i);
			generatedStageList.Add(go);
		}
		
		while (generatedStageList.Count > preInstantiate + 1)	DestroyOldestStage();
		
		currentTipIndex = toTipIndex;
	}

	//　コースを生成する
	void JudgeCourse()
	{
		// Refills only when empty, with 11 entries for i from 0 to 10.
		if(mapList.Count > 0) return;

		for(int i = 0; i <= 10; i++){
			mapList.Add (1);
		}
	}


	//　ステージを生成する
	GameObject GenerateStage (int tipIndex)
	{

		// Refilling here keeps DestroyOldestMap at the end from removing from an empty list.
		if(mapList.Count <= 0) {
			JudgeCourse();
		}

		tipNum++;

		// The first prefab in stageTips is always used.
		int  stageType = 0;

		float positionX;
		
		// getRand is never negative, so the offset runs from -6.0 to 5.9: 0 gives (0 - 60) * 0.1 =
		// -6.0, and 119 gives 5.9.
		positionX = (getRand() % 120 - 60) * 0.1f;


		//　プレハブを取得
		GameObject stagePrefab = stageTips[stageType];

		// Tip 0 drops 8.4 and each later tip 17.7 from the previous height, so tips 0, 1 and 2 sit
		// at -8.4, -26.1 and -43.8.
		if( tipIndex == 0 ) {
			stageY = stageY - 8.4f;
		} else {
			stageY = stageY - 17.7f;
		}

		GameObject go = Instantiate(
			stagePrefab, 
			new Vector3(positionX, stageY, tipIndex * StageTipSize),
			Quaternion.identity
			) as GameObject;

		go.transform.rotation = Quaternion.Euler(270, 0 , 0);
		

		//　ほこり
		float dustPos = 0f;
		// Ten slots 10 apart along z, from 50 behind the tip's centre to 40 ahead; each slot gets
		// dust, 10 above stageY, with one chance in three.
		for(int  i = 0;  i < 10;  i++){
			dustPos = i * 10;
			if( getRand() % 3 == 0) {
				GameObject dust = Instantiate(
					dustTips, 
					new Vector3(0, 0, 0),
					Quaternion.identity
					) as GameObject;
				dust.transform.parent = go.transform;
				dust.transform.position = new Vector3(0 , 
				                                    stageY + 10f,
				                                    go.transform.position.z + dustPos - 50f);
				
			}
		}


		//　岩
		float rockZ = 0f;
		float applyX = 0f;

		Dictionary<int, float > rockPosX = new Dictionary<int, float>();
		float roadW = 8f;
		for(int i = 1; i < 18; i++){
			// Seventeen pairs, one on each side of a road 8 from centre, at z offsets -50 to 46 in
			// steps of 6; applyX adds 0 or 0.1, and each rock sinks up to 6.9 below stageY + 8.
			applyX = getRand() % 2 * 0.1f;
			rockZ = rockZ + 6f;

			GameObject rock = Instantiate(
				rockTips, 
				new Vector3(0, 0, 0),
				Quaternion.identity) as GameObject;
			rock.transform.parent = go.transform;
			rock.transform.position = new Vector3((roadW * -1) + applyX , stageY + 8f - ((getRand() % 70) * 0.1f) , go.transform.position.z + rockZ - 56f);
			
			GameObject rock2 = Instantiate(
				rockTips, 
				new Vector3(0, 0, 0),
				Quaternion.identity
				) as GameObject;
			
			rock2.transform.parent = go.transform;
			rock2.transform.position = new Vector3(roadW  + applyX , stageY + 8f - ((getRand() % 70) * 0.1f) , go.transform.position.z + rockZ - 56f);
			
			rockPosX[i] = roadW + applyX;
		}





		// The tip turns to 280 after the rocks are parented, so they turn with it; the trees below
		// are then placed in world space against the new tilt.
		go.transform.rotation = Quaternion.Euler(280, 0 , 0);

		float treeZ = 0f;
		float objY = 0f;
		

		// treeZ advances 1.0 to 1.9 per pass, so the 100 limit ends the loop long before 299
		// passes.
		for(int i = 1;  i < 300;  i++){
			//　木をarrayの中から１つランダムに選択
			int  treeRand = getRand() % 13;
			objY = 0f;


			// The index 0 to 12 drawn above needs treeTips to hold at least 13 prefabs; x spans
			// -4.5 to 4.5.
			float  treeX = ( getRand() % 91 - 45 ) * 0.1f;
			
			treeZ = treeZ + ((getRand() % 10 + 10) * 0.1f);
			


			//　リレー特例
			if( tipIndex == 0 ) {
				// Tip 0 leaves its first 52 units bare, other tips their first 4.
				if( treeZ < 52) continue;
			} else {
				if( treeZ < 4 ) continue;
			}

			//　指定したステージの大きさを超えるとループから脱出
			if(treeZ > StageTipSize) break;
			
			GameObject tree = Instantiate(
				treeTips[treeRand], 
				new Vector3(0, 0, 0),
				Quaternion.identity
				) as GameObject;
			
			// Sets each prefab's orientation and objY, the height above the ground hit. Index 6,
			// or a case where no branch matches, keeps the identity rotation; each condition draws
			// a fresh random number.
			switch(treeRand){
			case 0:
				if(getRand() % 4  == 0){
					tree.transform.rotation = Quaternion.Euler(0, 90, 0);
				}else if(getRand() % 4 == 1){
					tree.transform.rotation = Quaternion.Euler(0, 180, 0);
				}else if(getRand() % 4 == 2){
					tree.transform.rotation = Quaternion.Euler(0, 270, 0);
				}
				break;
				
			case 1:
				if( getRand() % 4 == 0){
					tree.transform.rotation = Quaternion.Euler(-90, 0, 0);
				}else if(getRand() % 4  == 1){
					tree.transform.rotation = Quaternion.Euler(-90, 90, 0);
				}else if(getRand() %4 == 2){
					tree.transform.rotation = Quaternion.Euler(-90,270,0);
				}else{
					tree.transform.rotation = Quaternion.Euler(-90,180,0);
				}
				break;
				
			case 2:
				if(getRand() % 3 == 0){
					tree.transform.rotation = Quaternion.Euler(-90, 0, 0);
				}else if(getRand() % 3 == 1){
					tree.transform.rotation = Quaternion.Euler(-90, 180, 0);
				}else{
					tree.transform.rotation = Quaternion.Euler(-90,90,0);
				}
				break;
				
			case 3:
				if( getRand() % 2 == 0 ){
					tree.transform.rotation = Quaternion.Euler(0,-90,-90);
				} else {
					tree.transform.rotation = Quaternion.Euler(0 ,90,90);
				}
				objY = (getRand() % 45) * 0.01f;
				break;
			
			case 4:
				objY = (getRand() % 20) * 0.01f;
				break;

			case 5:
				tree.transform.rotation = Quaternion.Euler(-90 ,0,0);
				objY = 0.15f;
				break;
				
			case 7:
				tree.transform.rotation = Quaternion.Euler(0, (getRand()%60)-30 ,0);
				break;
			
			case 8:
				objY = (getRand() % 20) * 0.01f;
				break;

			case 9:
				tree.transform.rotation = Quaternion.Euler(0,96,0);
				objY = (getRand() % 45) * 0.01f;
				break;
				
			case 10:
				tree.transform.rotation = Quaternion.Euler(0,-270,0);
				objY = (getRand() % 30) * 0.01f;
				break;
			
			case 11:
				tree.transform.rotation = Quaternion.Euler(0,276.1158f,0);
				objY = (getRand() % 45) * 0.01f;
				break;
			
			case 12:
				tree.transform.rotation = Quaternion.Euler(0,270,-270);
				objY = (getRand() % 45) * 0.01f;
				break;
			}

			// Starts 30 above the tip's origin, at treeZ minus 50 along it, and is then dropped by
			// raycast.
			tree.transform.position = new Vector3(treeX , go.transform.position.y + cubuYSize + 10f, go.transform.position.z + treeZ - 50);

			RaycastHit hit; 
			if(Physics.Raycast(tree.transform.position,Vector3.down, out hit, Mathf.Infinity)){

				// A hit on Wall or Tree moves the tree to y -10000, out of the course, and a Stage
				// hit sets it on the hit point plus objY; with no hit or another tag it stays at
				// the start height.
				if(hit.transform.tag == "Wall"){
					tree.transform.position = new Vector3(tree.transform.position.x, -10000, tree.transform.position.z);
				} else if (hit.transform.tag == "Stage"){
				    tree.transform.position = new Vector3(tree.transform.position.x, hit.point.y + objY , tree.transform.position.z);
				} else if( hit.transform.tag == "Tree"){
					tree.transform.position = new Vector3(tree.transform.position.x, -10000 , tree.transform.position.z);
				}
			}
			
			// Parented so it is destroyed along with its tip.
			tree.transform.parent = go.transform;
		}

		DestroyOldestMap();

		return go;
	}
	
	void DestroyOldestStage ()
	{	
		// The front is the oldest tip because UpdateStage appends in order; destroying the parent
		// also removes its dust, rocks and trees.
		GameObject o = generatedStageList[0];
		generatedStageList.RemoveAt(0);
		Destroy(o);
	}

	void DestroyOldestMap ()
	{
		mapList.RemoveAt(0);
	}

	//　ランダムな整数を生成
	int getRand(){
		// Range with int arguments excludes the maximum, so results run from 0 to int.MaxValue -
		// 1, and any % n gives 0 to n - 1.
		return Random.Range(0, int.MaxValue);
	}

}
