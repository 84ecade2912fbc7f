using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif
public class GameConroller : MonoBehaviour {

	public PlayerController player;
	public Text scoreLabel;
	public Text rankLabel;
	public Text speedLabel;
    public int distance;
    private float distanceTemp; // 変数 distanceTemp の宣言
    public bool gameOver;
	public GameObject enemy1;
	public GameObject enemy2;
	public GameObject enemy3;
	public GameObject enemy4;
	public GameObject enemy5;
    public GameObject enemy6;
    public GameObject enemy7;

	public float timeCtl;
	public float timePlayer;// プレイヤーの移動速度
	public float timeEnemy;// エネミーの移動速度
	private float speedLastPlayer;// プレイヤーの最高速度
	private float speedLastEnemy;// エネミーの最高速度
	private bool isSpeedChangePlayer; //プレイヤーの最高速度へ到せたころ
	public  bool isSpeedChangeEnemy;  //エネミーの最高速度へ到せたころ
	public bool debugMode;
	public Text fps;
    private int frameCount;
    private float prevTime;
    private float curSpeed;
    public  int deviceCntNum;

    // スタート
    void Start () {
        ADGUnitySDK.hideADG();
        ADGUnitySDK.pauseADG();
        ADGUnitySDK.loadInterADG();
        gameOver = false;
        deviceCntNum = 1;
        //ipho iPhone4以下
        bool iphoneFlg = false;
        if (CheckIPhoneOld())
        {
            iphoneFlg = true;
            deviceCntNum = 2;
        }
        iphoneFlg = true;
        deviceCntNum = 2;
		UnityEngine.Time.timeScale = 1.0f;

		timeCtl = 0.016f * deviceCntNum;
		timePlayer    = 0.010f * deviceCntNum;
		timeEnemy     = 0.010f * deviceCntNum;
		speedLastPlayer = 0.010f * deviceCntNum;
		speedLastEnemy = 0.010f * deviceCntNum;

        frameCount = 0;
        prevTime = 0.0f;
        debugMode = true;
        curSpeed = 50.00f;
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30; // 希望するフレームレートを指定します．
		Screen.sleepTimeout = SleepTimeout.NeverSleep; // スリープを禁止します．
	}

    //起動時
    void Awake(){
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30; // 希望するフレームレートを指定します．
		Screen.sleepTimeout = SleepTimeout.NeverSleep; // スリープを禁止します．
	}

	// Game終了処理
	public void GameOver() {
		timePlayer    = 0.0f;
		timeEnemy 	  = 0.0f;
		speedLastPlayer = 0.0f;
		speedLastEnemy = 0.0f;
	}

	// 更新処理
	void Update () {
        if(gameOver){
            return;
        }
     
		// プレイヤーがまだ最高速度ではない時
		if (timePlayer < 0.031f * deviceCntNum) {
			if (timePlayer < 0.024f * deviceCntNum) {
				timePlayer = speedLastPlayer + 0.002f * deviceCntNum;
				speedLastPlayer = timePlayer;
			} else {
				timePlayer = speedLastPlayer + 0.000002f * deviceCntNum;
				speedLastPlayer = timePlayer;
			}
		} else if (timePlayer >= 0.031f * deviceCntNum) {
			// プレイヤーが最高速度の時
			timePlayer = 0.031f * deviceCntNum;
			speedLastPlayer = timePlayer;
		}

		// エネミーが最高速度ではない時
		if (timeEnemy < 0.031f * deviceCntNum) {
			if (timeEnemy < 0.024f * deviceCntNum) {
				timeEnemy = speedLastEnemy + 0.002f * deviceCntNum;
				speedLastEnemy = timeEnemy;
			} else {
				timeEnemy = speedLastEnemy + 0.000002f * deviceCntNum;
				speedLastEnemy = timeEnemy;
			}
		} else if (timeEnemy >= 0.031f * deviceCntNum) {
			// エネミーが最高速度の時
			timeEnemy = 0.031f * deviceCntNum;
			speedLastEnemy = timeEnemy;
		}

		// プレイヤーの距離をDistanceに反映
		distanceTemp = Mathf.Round(player.transform.position.z * 10);
		distance = (int)distanceTemp;

		//　mで表示
		if (distance >= 0) {
			scoreLabel.text = string.Format("{0:#,##0}", distance) + "m";
		}
		int  rank = Rank ();
		rankLabel.text = rank + "/8" ;

		//スピード表示
		ShowSpeed();
	}
		
	//スピード表示
	void ShowSpeed() {
		curSpeed = curSpeed + (timePlayer * 8);
		if (curSpeed >= 500.0f) {
			curSpeed = 500.0f;
		}
		speedLabel.text =  ((int)curSpeed).ToString() +  "km" ;
	}

	//スコア
	int CalcScore() {
        int score = (int)player.transform.position.z;
		return score;
	}

    // ---- 整理っす ---- //
    // エネミー比較指数
    public int ScoreCompare() {
        int score = 0;
        return score;
    }

    // プレイヤー取得コイン数指数
    public int ScoreCoinPlayer() {
        int score = 0;
        return score;
    }

    // エネミー取得コイン数指数
    public int ScoreCoinEnemy() {
        int score = 0;
        return score;
    }

    // 距離指数
    public int ScoreDistance() {
        int score = distance;
        return score;
    }

    // スコア合計
    public int ScoreSum() {
        int score = (ScoreCoinPlayer()) - (ScoreCoinEnemy()) + (ScoreDistance());
        if(score < 0) {
            score = 0;
        }
        return score;
    }

	// 順位
	int Rank() {
		List<float> enemyList = new List<float> ();
		float player_z = player.transform.position.z;
		enemyList.Add(enemy1.transform.position.z);
		enemyList.Add(enemy2.transform.position.z);
		enemyList.Add(enemy3.transform.position.z);
		enemyList.Add(enemy4.transform.position.z);
		enemyList.Add(enemy5.transform.position.z);
        enemyList.Add(enemy6.transform.position.z);
        enemyList.Add(enemy7.transform.position.z);

        enemyList.Add (player_z);
		enemyList.Sort ();
		enemyList.Reverse ();

		int rankVal = 0;

		for (int i = 0; i < 8; i++) {
			if (enemyList [i] == player_z) {
				rankVal = i + 1;
			}
		}
        return rankVal;
	}

	void SetFrame() {
	}
		
	//iPhone4㌍... 
	public bool CheckIPhoneOld() {
		return false;
	}

}
