/*
 * Builds an endless downhill course out of 100-unit tips laid along z, keeping it ahead of the
 * character. Update turns the character's z into a tip index and asks UpdateStage to build up to
 * preInstantiate tips past it. UpdateStage calls GenerateStage once for each new index, then
 * destroys the oldest tips until at most preInstantiate + 1 remain. GenerateStage places the
 * ground tip a step lower than the one before, lines both edges with rocks and tall walls, and
 * scatters trees whose height comes from a downward raycast. JudgeCourse refills the mapList
 * queue, and each generated tip removes one entry from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageGenerator : MonoBehaviour
{
		/// <summary>
		/// Length of one tip along z: tip n sits at z = n * 100, and Update divides by this value
		/// to find the character's tip.
		/// </summary>
		private const float StageTipSize = 100f;
    /// <summary>
    /// Highest tip index built so far. Start sets it one below startTipIndex, so the first tip
    /// built is startTipIndex.
    /// </summary>
    public int currentTipIndex;
    public GameObject[] treeTips; //木オブジェクト
		//npgameconrollerの参照
		public GameConroller gameCtl;
		//電線
		public GameObject wireTips;
		//岩
		public GameObject[] rockTips;
		//砂煙
		public GameObject dustTips;
		public GameObject bicWallTips;
    public Transform character; //プレイヤー
		public PlayerController player;
    public GameObject[] stageTips; 
    public int startTipIndex; 
    /// <summary>
    /// Number of tips kept built ahead of the character's current tip. The kept list holds one more
    /// than this.
    /// </summary>
    public int preInstantiate; //生成フラグ
		/// <summary>
		/// Height of the newest tip. Every GenerateStage call lowers it, so tips step downward in
		/// the order they are built.
		/// </summary>
		private float stageY;
		private int tipNum;
		public int distance;
    private List<GameObject> generatedStageList = new List<GameObject>(); //ステージ内の全てのオブジェクト
	
		/// <summary>
		/// A tip's y plus this value plus 10 is the height trees are dropped from, 30 units above
		/// the tip.
		/// </summary>
		private float cubuYSize = 20f;
		/// <summary>
		/// Queue that JudgeCourse fills with eleven entries and DestroyOldestMap drains by one for
		/// each generated tip.
		/// </summary>
		private List<int> mapList = new List<int>();
	
    void Start ()
		{
        currentTipIndex = startTipIndex - 1;
				stageY = 0f;
    }

    void Update ()
    {
				// The race distance, kept here for SaveController.SaveData.
				distance = gameCtl.distance;
				// The cast truncates: z = 250 gives tip 2, and with preInstantiate 3 the course is
				// then built up to tip 5.
				int charaPositionIndex = (int)(character.position.z / StageTipSize);
        if(charaPositionIndex + preInstantiate > currentTipIndex)
				{
						UpdateStage(charaPositionIndex + preInstantiate);
        }
    }

		//新しいステージの生成
    private void UpdateStage (int toTipIndex)
		{
        // Stops any index from being generated twice.
        if(toTipIndex <= currentTipIndex) return;

				// Makes sure mapList has entries before GenerateStage removes one.
				JudgeCourse();
				
				//指定の番号のステージを生成
        for(int i = currentTipIndex + 1; i <= toTipIndex; i++)
				{
            GameObject stageObject = GenerateStage(i);
				
            //生成したオブジェクトをリストに入れて管理
            generatedStageList.Add(stageObject);
        }
				
				//preInstantiateより多くのステージを保存しない
        while (generatedStageList.Count > preInstantiate + 1) DestroyOldestStage();
        // At this point the loop has built every index from the old value + 1 up to toTipIndex,
        // for example 3, 4 and 5 when moving from 2 to 5.
        currentTipIndex = toTipIndex;
    }
		/// <summary>
		/// Adds eleven entries (i from 0 to 10), but only when the list is empty, so repeated calls
		/// do nothing until the queue is drained.
		/// </summary>
		private void JudgeCourse()
		{
				if(mapList.Count > 0)
					return;
				
				for(int i = 0; i <= 10; i++)
					mapList.Add(1);
		}
		
		//ステージを生成
    private GameObject GenerateStage (int tipIndex)
		{
				// GenerateStage ends by removing one entry, so the queue is refilled here if it
				// has run out.
				if(mapList.Count == 0)
				{
						JudgeCourse();
				}
				
				tipNum++;
				bool isIphoneDThan = false;
				isIphoneDThan = gameCtl.CheckIPhoneOld();
				isIphoneDThan = true;//５ｓは永遠にTrue
				
				//道を生成
				int q = 0;
				
				// Random x offset from -2.5 to 2.4 in steps of 0.1, since rand % 50 gives 0..49.
				float wireX = (getRand() % 50 - 25) * 0.1f;
				// Tip 0 drops 8.4 from the starting height and every later tip drops another 17.7.
				// When generation starts at index 0, tip 0 sits at -8.4 and tip 1 at -26.1.
				if(tipIndex == 0)
				{
						stageY -= 8.4f;
				}else{
						stageY -= 17.7f;
				}
				
        // q is 0 here, so every tip uses the first ground prefab. Its z is tipIndex * 100.
        GameObject go = (GameObject)Instantiate (stageTips[q], new Vector3(wireX, stageY, tipIndex * StageTipSize), Quaternion.identity);

        go.transform.rotation = Quaternion.Euler(270f, 0f, 0f);
				
				//砂煙を生成
						if(!isIphoneDThan)
						{
								float dustPos = 0f;
								for(int i = 0; i < 10; i++)
								{
										dustPos = i * 10;
										if(getRand() % 3 == 0)
										{
												GameObject dust = (GameObject)Instantiate (dustTips, new Vector3(0, 0, 0), Quaternion.identity);
												dust.transform.parent = go.transform;
												dust.transform.position = new Vector3(0f, stageY + 10f, go.transform.position.z + dustPos - 50f);
										}
								}
						}
						
						float rockZ = 0f;
						//岩を両端に生成
						float rockX = 0f;
						System.Collections.Generic.Dictionary<int, float> overwrap = new System.Collections.Generic.Dictionary<int, float>();
						
						// Half-width of the course edges. It narrows by 0.5 every two tips, from 8
						// for tips 0 to 2 down to 6 from tip 9 on.
						float WALLX = 8f;
						if(tipIndex < 3)
						{
								WALLX = 8f;
						}else if(tipIndex < 5){
								WALLX = 7.5f;
						}else if(tipIndex < 7){
								WALLX = 7f;
						}else if(tipIndex < 9){
								WALLX = 6.5f;
						}else{
								WALLX = 6f;
						}
						int rockOrnum = 0;
						if(isIphoneDThan)
						{
								rockOrnum = 0;
						}
						// Seventeen rock pairs, one rock on each edge, 6 units apart. rockZ runs
						// 6..102, so with the -56 offset the rocks cover z -50 to +46 around the
						// tip's origin. Each rock gets 0 or 0.1 extra x and sits between 1.1 and 8
						// units above stageY.
						for(int i = 1; i < 18; i++)
						{
								rockX = (getRand() % 2) * 0.1f;
								rockZ += 6;
								GameObject rock = (GameObject)Instantiate (rockTips[rockOrnum], new Vector3(0, 0, 0), Quaternion.identity);
								rock.transform.parent = go.transform;
								rock.transform.position = new Vector3((WALLX * -1f) + rockX, stageY + 8f -  ((getRand() % 70) * 0.1f), go.transform.position.z + rockZ - 56f);
								GameObject rock2 = (GameObject)Instantiate (rockTips[rockOrnum], new Vector3(0, 0, 0), Quaternion.identity);
								rock2.transform.parent = go.transform;
								rock2.transform.position = new Vector3(WALLX + rockX, stageY + 8f -  ((getRand() % 70) * 0.1f), go.transform.position.z + rockZ - 56f);
								
								overwrap[i] =  WALLX + rockX;
						}
								//壁オブジェクト
								GameObject rockw1 = (GameObject)Instantiate (bicWallTips, new Vector3(0, 0, 0), Quaternion.identity);
							  rockw1.transform.parent = go.transform;
								// Tall walls stand 12 units outside each rock line and 50 units
								// above the tip, at the tip's near end.
								rockw1.transform.position = new Vector3(WALLX + 12, stageY + 50f, go.transform.position.z - 56f);
								GameObject rock2w1 = (GameObject)Instantiate (bicWallTips, new Vector3(0, 0, 0), Quaternion.identity);
								rock2w1.transform.parent = go.transform;
								rock2w1.transform.position = new Vector3((WALLX * -1f) - 12, stageY + 50f, go.transform.position.z - 56f);
						
						
						// Rocks and walls were parented before this line, so the tilt from 270 to
						// 280 degrees carries them along with the ground. Trees are placed after
						// it, so their raycasts meet the tilted surface.
						go.transform.rotation = Quaternion.Euler(280f, 0f, 0f);
        
				// The tree prefab index is rand % treeRange + treeOffset. Tip 0 uses 8..12, tip 1
				// uses 6..12, tip 2 uses 2..12, tip 3 uses 0..12, tip 4 uses 0..14, tip 5 uses
				// 0..15, and later tips use 0..17. treeTips therefore needs 18 entries once tip 6
				// is built.
				int treeRange = 13;
				int treeOffset = 0;
				if(tipIndex < 1)
				{
						treeRange = 5;
						treeOffset = 8;
				}else if(tipIndex < 2){
						treeRange = 7;
						treeOffset = 6;
				}else if(tipIndex < 3){
						treeRange = 11;
						treeOffset = 2;
				}else if(tipIndex < 4){
						treeRange = 13;
						treeOffset = 0;
				}else if(tipIndex < 5){
						treeRange = 15;
						treeOffset = 0;
				}else if(tipIndex < 6){
						treeRange = 16;
						treeOffset = 0;
				}else{
						treeRange = 18;
						treeOffset = 0;
				}
				
				
        float Z = 0f;
				float sY = 0f;
				
        // Z grows by 1.0 to 1.9 per step, so it passes 100 within 101 steps and the loop always
        // ends through the break, well before its 299-step bound.
        for(int i = 1; i < 300; i++)
				{
            q = getRand() % treeRange + treeOffset;
						sY = 0f;
						float X;
						// Tree x spread follows WALLX: 8 gives -5.0 to 4.9 and 6 gives -3.5 to
						// 3.4, keeping trees inside the rock lines.
						if(WALLX == 8f)
						{
								X = (getRand() % 100 - 50) * 0.1f;
						}else if(WALLX == 7.5f)
						{
								X = (getRand() % 90 - 45) * 0.1f;
						}else if(WALLX == 7f)
						{
								X = (getRand() % 80 - 40) * 0.1f;
						}else if(WALLX == 6.5f)
						{
								X = (getRand() % 80 - 40) * 0.1f;
						}else if(WALLX == 6f)
						{
								X = (getRand() % 70 - 35) * 0.1f;
						}else if(WALLX == 5.5f)
						{
								X = (getRand() % 56 - 28) * 0.1f;
						}else{
								X = (getRand() % 50 - 25) * 0.1f;
						}
						
						Z += (getRand() % 10 + 10) * 0.1f;
						// Z counts from the tip's near end because of the -50 offset below, so tip
						// 0 stays bare until 10 units past its origin.
						if(tipIndex == 0)
						{ if(Z < 60f) continue;
						}else{
							if(Z < 4) continue; //スタート直後を木が生成しない
						}

            if(Z > StageTipSize)break;

            GameObject tree = (GameObject)Instantiate (treeTips[q], new Vector3(0, 0, 0), Quaternion.identity);
						// Sets a per-prefab rotation and the offset sY, which is added to the
						// ground height the raycast finds. For example, case 3 lifts the tree by 0
						// to 0.44.
						switch(q)
						{
								case 0:
										sY = (getRand() % 20) * 0.01f;
										break;
								case 1:
										if(getRand() % 4 == 0)
										{
												tree.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
										}else if(getRand() % 4 == 1){
												tree.transform.rotation = Quaternion.Euler(-90f, 90f, 0f);
										}else if(getRand() % 4 == 2){
												tree.transform.rotation = Quaternion.Euler(-90f, 270f, 0f);
										}else{
												tree.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
										}
										break;
								case 2:
										tree.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
										sY = 0.15f;
										break;
								case 3:
										if(getRand() % 2 == 0)
										{
												tree.transform.rotation = Quaternion.Euler(0f, -90f, -90f);
										}else{
												tree.transform.rotation = Quaternion.Euler(0f, 90f, 90f);
										}
										sY = (getRand() % 45) * 0.01f;
										break;
								case 4:
										if(getRand() % 4 == 0)
										{
												tree.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
										}else if(getRand() % 4 == 1){
												tree.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
										}else if(getRand() % 4 == 2){
												tree.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
										}
										sY = -0.15f;
										break;
								case 5:
										if(getRand() % 3 == 0)
										{
												tree.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
										}else if(getRand() % 3 == 1){
												tree.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
										}else{
												tree.transform.rotation = Quaternion.Euler(-90f, 90f, 0f);
										}
										break;
								case 6:
										sY = -0.18f;
										break;
								case 7:
										tree.transform.rotation = Quaternion.Euler(0f, (getRand() % 60 -30), 0f);
										sY = -0.18f;
										break;
								case 8:
										sY = (getRand() % 20) * 0.01f;
										break;
								case 9:
										tree.transform.rotation = Quaternion.Euler(0f, 96f, 0f);
										sY = (getRand() % 45) * 0.01f;
										break;
								case 10:
										tree.transform.rotation = Quaternion.Euler(0f, -270f, 0f);
										sY = ((getRand() % 30) * 0.01f) - 0.1f;
										break;
								case 11:
										tree.transform.rotation = Quaternion.Euler(0f, 276.1158f, 0f);
										sY = (getRand() % 45) * 0.01f;
										break;
								case 12:
										tree.transform.rotation = Quaternion.Euler(0f, 270f, -270f);
										sY = (getRand() % 45) * 0.01f;
										break;
								case 13:
										sY = (getRand() % 20) * 0.01f;
										break;
								case 14:
										tree.transform.rotation = Quaternion.Euler(0f, 96f, 0f);
										sY = (getRand() % 45) * 0.01f;
										break;
								case 15:
										tree.transform.rotation = Quaternion.Euler(0f, -270f, 0f);
										sY = ((getRand() % 30) * 0.01f) - 0.1f;
										break;
								case 16:
										tree.transform.rotation = Quaternion.Euler(0f, 276.1158f, 0f);
										sY = (getRand() % 45) * 0.01f;
										break;
								case 17:
										tree.transform.rotation = Quaternion.Euler(0f, 270f, -270f);
										sY = (getRand() % 45) * 0.01f;
										break;
						}
						// Starts the tree 30 units above the tip so the downward ray can find the
						// surface beneath it.
						tree.transform.position = new Vector3(X, go.transform.position.y + cubuYSize + 10, go.transform.position.z + Z - 50f);
						RaycastHit hit;
						if(Physics.Raycast(tree.transform.position, Vector3.down, out hit, Mathf.Infinity))
						{
								// A hit on a wall or on another tree parks the tree at y -10000,
								// out of view, instead of destroying it. A hit on ground sets it
								// at the hit height plus sY. If the ray misses, or hits any other
								// tag, the tree keeps its drop height.
								if(hit.transform.tag == "Wall")
								{
										tree.transform.position = new Vector3(tree.transform.position.x, (-10000f), tree.transform.position.z);
								}else if(hit.transform.tag == "Stage"){
										tree.transform.position = new Vector3(tree.transform.position.x, hit.point.y + sY, tree.transform.position.z);
								}else if(hit.transform.tag == "Tree"){
										tree.transform.position = new Vector3(tree.transform.position.x, (-10000f), tree.transform.position.z);
								}
						}
						
						// Parenting to the tip means the tree is destroyed along with it in
						// DestroyOldestStage.
						tree.transform.parent = go.transform;
        }
				
        // Uses up one mapList entry for this tip.
        DestroyOldestMap();
				
        return go;
    }
    

    
    //保存されたステージを破壊
    private void DestroyOldestStage () {
        // Index 0 is the oldest tip, because tips are appended in increasing index order.
        GameObject oldStage = generatedStageList[0];
        generatedStageList.RemoveAt(0);
        Destroy (oldStage);
    }
    
    //マップ削除
    private void DestroyOldestMap () {
        mapList.RemoveAt(0);
    }
		
		/// <summary>
		/// Returns 0 up to int.MaxValue - 1, never negative, so every % n in this class yields
		/// 0..n-1.
		/// </summary>
		private int getRand()
		{
				return Random.Range(0,int.MaxValue);
		}
}
