/*
 * Starts an analytics session when the object wakes, then in Start writes banner and interstitial
 * ad settings into static ADGUnitySDK fields and calls initInterADG only after every field is
 * assigned. The two private methods taking a message string and updateUI have empty bodies, so the
 * ad setup itself takes no input from the rest of the game.
 */
using UnityEngine;

public class Adgene : MonoBehaviour {

	int iphoneX,iphoneY;

	public GoogleAnalyticsV3 googleAnalytics;
	
	void Awake(){
		
		// The session is started on a new copy of the assigned prefab, not on the serialized
		// reference. googleObject is not stored, so no other code here can reach that copy later.
		GoogleAnalyticsV3 googleObject = (GoogleAnalyticsV3)Instantiate(googleAnalytics);
		googleObject.StartSession();
	}

	void Start () {
		// Both coordinates start at zero, and updateUI does nothing, so ADGUnitySDK.X and Y
		// receive 0 below.
		iphoneX = 0;
		iphoneY = 0;
		updateUI ();
		
		ADGUnitySDK.IOSLocationID = "YOUR_IOS_LOCATION_ID";//iOSアプリで取得したLocationIDを入力
		ADGUnitySDK.AndroidLocationID = "YOUR_ANDROID_LOCATION_ID";//Androidアプリで取得したLocationIDを入力
		ADGUnitySDK.AdType = "SP"; //初期値はSP
		ADGUnitySDK.X = iphoneX;		//広告のX軸座標を入力(float型)
		ADGUnitySDK.Y = iphoneY;		//広告のY軸座標を入力(float型)
		ADGUnitySDK.Horizontal = "CENTER";   //広告の横方向の位置を指定:LEFT,RIGHT,CENTER
		ADGUnitySDK.Vertical = "BOTTOM";     //広告の縦方向の位置を指定:TOP,BOTTOM
		ADGUnitySDK.Margin = new int[]{0,10,0,0};     //広告周りのマージンを指定(TOP,RIGHT,BOTTOM,LEFT)
		ADGUnitySDK.MessageObjName = "Main Camera";     //遷移先でUnityに戻る際に表示するオブジェクト名
		ADGUnitySDK.IOSInterLocationID = "YOUR_IOS_INTER_LOCATION_ID";//iOSアプリで取得したLocationIDを入力
		ADGUnitySDK.AndroidInterLocationID = "YOUR_ANDROID_INTER_LOCATION_ID";//Androidアプリで取得したLocationIDを入力
		ADGUnitySDK.BackgroundType = 0;   //背景を表示有無(0:有り 1:なし)
		ADGUnitySDK.CloseButtonType =  0;	//右上の×ボタン表示有無(0:表示 1:非表示)
		ADGUnitySDK.Span = 0;		        //自動非表示までの時間を入力（Sec）(0は手動で閉じるまで表示)
		ADGUnitySDK.IsPercentage = false;   //座標を％指定の場合はtrueに設定(Default falsse)
		ADGUnitySDK.IsPreventAccidentClick = false; //誤クリック防止（いいえの上にはんぱつ）（Default false）
		
		//取得されたメッセージ表示領域のオブジェクトの名前を設定
		ADGUnitySDK.MessageObjName = "MainCamera";
		
		// Every static setting above is already in place when this call runs.
		ADGUnitySDK.initInterADG();
	}
	// Update is called once per frame
	void Update () {
	}
	
	public void updateUI () {
	}

	private void ADGReceiveAd(string msg){
	}

	private void ADGFailedToReceiveAd(string msg){
	}

}
