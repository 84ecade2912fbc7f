/*
 * Shares the player's latest score with a screenshot. OnPushShare initialises ScriptsManager and
 * starts Share. Share requests a screenshot, waits for the end of the frame and picks a distance
 * tier from the saved score. It then lets ScriptsManager fill shouList for that tier and posts a
 * text built from the first two entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class twitterController : MonoBehaviour {

	public List<string> shouList = new List<string>();

	public void OnPushShare () {

		ScriptsManager.Init(true);

		StartCoroutine(Share());
	}

	IEnumerator Share() {
		Application.CaptureScreenshot("screenshot.png");
		yield return new WaitForEndOfFrame();
		
		int gScore = PlayerPrefs.GetInt("PresentScore");
		
		int condDistance = 0;
		
		// Picks the highest threshold strictly below the score, with 100 as the floor: 4500 gives
		// 4000, 10000 gives 5000 and 50 gives 100.
		if(gScore > 10000) {
			condDistance = 10000;
		}else if(gScore > 5000) {
			condDistance = 5000;
		}else if(gScore > 4000) {
			condDistance = 4000;
		}else if(gScore > 3000) {
			condDistance = 3000;
		}else if(gScore > 2000) {
			condDistance = 2000;
		}else if(gScore > 1000) {
			condDistance = 1000;
		}else if(gScore > 500) {
			condDistance = 500;
		}else if(gScore >= 100) {
			condDistance = 100;
		} else if (gScore < 100){
			condDistance = 100;
		}

		ScriptsManager.OnEventWithCond("on_reward", shouList, condDistance);

		string titleTxt = shouList[0] + " " + shouList[1];
		string text = PlayerPrefs.GetInt("PresentScore") + "mを記録！「" + titleTxt + "」と言われた！ #チャリ走デス";
		string url = "http://goo.gl/uJfyKk";
		string texture_url = Application.persistentDataPath + "/" + "screenshot.png";

		if(texture_url == ("/" + "screenshot.png")) {
			SocialConnector.Share (text, url, null);
		} else {
			SocialConnector.Share (text, url, texture_url);
		}

	}
}
