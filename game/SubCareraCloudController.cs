/*
 * Runs the sky layer: it turns a sun and keeps clouds drifting near an anchor object. Update
 * spawns clouds whenever cloudSum + preInstantiate exceeds the highest index made. It then moves
 * and fades each cloud and removes any that pass z -17. Each removal raises cloudSum, so the next
 * frame spawns a replacement. While the player is dead, the clouds and the sun fade out.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubCareraCloudController : MonoBehaviour {
	
			//プレイヤー
		public PlayerController player;
	
			//雲の基準位置
			public GameObject clould;
			//太陽
			public GameObject sun;
			
			//太陽の回転
			private float sunRotationCnt;
			
			//雲の大きさパターン1
			public GameObject[] cloud1; 
			public GameObject[] cloud2; 
			public GameObject[] cloud3; 
			public GameObject[] cloud4; 
			
			private int cloudIndex;
			private int startCloudIndex;
			private int currentCloudIndex;
	
			private int cloudSum;
		
			public int preInstantiate; 
	
			private Vector3 moveDirection = Vector3.zero;
		
			public List<GameObject> cloudList = new List<GameObject>();
			public List<float> cloudAlpha = new List<float>();
	
			public Dictionary<int, float> cloudSpeed = new Dictionary<int, float>();
	
			void Start ()
			{
					//太陽
					sunRotationCnt = 0;
				
					//雲
					cloudSum = 0;
					// Overrides any inspector value. With currentCloudIndex at -1, the first
					// Update spawns clouds 0 and 1, and because each removal raises cloudSum by
					// one, two clouds exist from then on.
					preInstantiate = 1; //生成フラグ
					startCloudIndex = 0;
			    currentCloudIndex = startCloudIndex - 1;
			
			
					moveDirection.x = clould.transform.position.x;
					moveDirection.y = clould.transform.position.y;
					moveDirection.z = clould.transform.position.z;
					
					// The anchor itself is made fully transparent; it only supplies spawn
					// positions.
					clould.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, 0);
					clould.transform.position = new Vector3(clould.transform.position.x, clould.transform.position.y, clould.transform.position.z);
					
					
					cloudSpeed[0] = -0.012f;
					cloudSpeed[1] = -0.014f;
					cloudSpeed[2] = -0.016f;
					cloudSpeed[3] = -0.018f;
					cloudSpeed[4] = -0.02f;
			}
	
			void Update ()
			{
					//太陽回転
					sunRotationCnt += 0.2f;
					if(sunRotationCnt == 360)
					{
							sunRotationCnt = 0;
					}
					// The sun turns 0.2 degrees per frame about its z axis, so its speed is tied
					// to the frame rate.
					sun.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, sunRotationCnt));
				
				
				//雲の生成
				if(cloudSum + preInstantiate > currentCloudIndex)
				{
						UpdateCloud(cloudSum + preInstantiate);
				}
				
				//雲の動き・透明度
				for(int i = 0; i < cloudList.Count; i++)
				{
						// Drift speed depends on a cloud's place in the list, so a cloud changes
						// speed when one before it is removed.
						if(i % 3 == 0)
						{
								cloudList[i].transform.Translate(0.02f, -0.02f, -0.02f);
						}else if(i % 3 == 1){
								cloudList[i].transform.Translate(0.012f, -0.012f, -0.012f);
						}else{
								cloudList[i].transform.Translate(0.016f, -0.016f, -0.016f);
						}
						
						// While the player is alive, alpha rises by 0.001 per frame up to 0.64,
						// about 640 frames from clear. After death it drops by 0.5 per frame, so a
						// cloud is clear within two frames.
						float alpha = cloudList[i].GetComponent<Renderer>().material.color.a;
						float setAlpha;
						if(player.IsDead())
						{
								setAlpha = alpha - 0.5f;
								if(setAlpha < 0)
								{
										setAlpha = 0f;
								}
						}else{
								setAlpha = alpha + 0.001f;
								if(setAlpha > 0.64f)
								{
										setAlpha = 0.64f;
								}
						}
						cloudList[i].GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, setAlpha);
						// Removes cloud i, and the loop goes on with the cloud that moved into its place.
						if(cloudList[i].transform.position.z < -17)
						{
								DestroyOldestCloud(i--);
								cloudSum++;
						}
				}
				
				//プレイヤー死んだ太陽が消える
				if(player.IsDead())
				{
						// The sun loses 0.05 alpha per frame while the player is dead.
						sun.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, sun.GetComponent<Renderer>().material.color.a - 0.05f);
				}
		}
		
				//新しい雲の生成
    private void UpdateCloud (int toCloudIndex)
		{
        if(toCloudIndex <= currentCloudIndex) return;
				
				//指定の番号の雲を生成
        for(int i = currentCloudIndex + 1; i <= toCloudIndex; i++)
				{
						
            GameObject cloudObject = GenerateCloud(i);
						cloudObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
						
						// New clouds start fully transparent and fade in through Update.
						cloudObject.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, 0);
				
            //生成したオブジェクトをリストに入れて管理
            cloudList.Add(cloudObject);
        }
        currentCloudIndex = toCloudIndex;
    }
		
    private GameObject GenerateCloud (int cloudIndex)
		{
				// pattern is 1..4 and picks one of the four arrays, always using that array's
				// first prefab.
				int pattern = getRand() % 4 + 1;
				
				if(pattern == 1)
				{
						return (GameObject)Instantiate (cloud1[0], getCloudRandPosition(), Quaternion.identity);
				}else if(pattern == 2){
						return (GameObject)Instantiate (cloud2[0], getCloudRandPosition(), Quaternion.identity);
				}else if(pattern == 3){
						return (GameObject)Instantiate (cloud3[0], getCloudRandPosition(), Quaternion.identity);
				}else{
						return (GameObject)Instantiate (cloud4[0], getCloudRandPosition(), Quaternion.identity);
				}
		}
		
		
		private Vector3 getCloudRandPosition()
		{
				// Spawns at anchor x minus 6 or minus 5, at anchor y, and at anchor z plus 0 to
				// 14.
				return new Vector3(clould.transform.position.x + ((getRand() % 2) - 6), clould.transform.position.y, clould.transform.position.z + (getRand() % 15));
		}
		
		
    
    //保存された雲を破壊
    private void DestroyOldestCloud (int index) {
				// The index comes from Update's loop, so any cloud in the list can be removed, not
				// only the first.
				GameObject oldCloud = cloudList[index];
        cloudList.RemoveAt(index);
				// The material that the renderer's accessor copied for this cloud goes with it.
				Destroy (oldCloud.GetComponent<Renderer>().material);
        Destroy (oldCloud);
    }
		private int getRand()
		{
				return Random.Range(0,int.MaxValue);
		}
}
