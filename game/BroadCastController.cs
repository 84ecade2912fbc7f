/*
 * Drives an on-screen commentary ticker: game events fill broadcastList with lines from
 * ScriptsManager, and Update shows them one at a time on broadcastLabel. timerBroadCast counts
 * seconds since the last shown line and timerWait is the gap before the next. Each event method
 * sets both timers and clears the queue, so a new event replaces any unshown lines. When the queue
 * has been empty for timerWait plus 5 seconds, a random running line is queued and shown, until
 * SetInterview sets isFinalMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BroadCastController : MonoBehaviour
{
	public PlayerController player;
	public Text broadcastLabel;
	public List<string> broadcastList = new List<string>();
	public float timerBroadCast;
	public float timerWait;

	/// <summary>
	/// Counts lines shown so far; the event methods ignore events until it passes 4.
	/// </summary>
	public int broadcastCnt;
	public bool isFinalMessage;
	private bool isBroadcastEnd;

	// Use this for initialization
	void Start ()
	{
		timerWait = 3.0f;
		isFinalMessage = false;
		ScriptsManager.Init(true);
	}
	
	public void getBroadcastEnemyAppear ()
	{
		// Enemy events are dropped until at least five lines have been shown.
		if(broadcastCnt <= 4) return;
		timerWait = 3f;
		// With timerWait 3 and the timer already at 2, the first line appears a little over one
		// second later.
		timerBroadCast = 2f;
		resetBroadcast();
		ScriptsManager.OnEvent("on_enemy_appear",broadcastList);
	}

	public void getBroadcastEnemyDead (int charNum)
	{
		if(broadcastCnt <= 4) return;
		if(player.IsDead()) return;
		timerWait = 1f;
		// Starting at 0.4 against a wait of 1, the death line shows after about 0.6 seconds.
		timerBroadCast = 0.4f;
		resetBroadcast();
		ScriptsManager.OnEvent("on_enemy_dead"+charNum,broadcastList);
	}

	private void getBroadcastRand ()
	{
		resetBroadcast();
		ScriptsManager.OnEvent("on_run",broadcastList);
	}

	private void getBroadcastDead ()
	{
		resetBroadcast();
		ScriptsManager.OnEvent("on_dead",broadcastList);
	}

	public void SetInterview ()
	{
		resetBroadcast();
		timerWait = 1.5f;
		timerBroadCast = 0.1f;	    
		ScriptsManager.OnEvent("on_interview1",broadcastList);

		// Random.Range excludes its upper bound, so the value is a non-negative int and rand is 0,
		// 1 or 2; the branches differ only in the condition value 1, 2 or 3 passed for the second
		// and fourth lines.
		int rand = UnityEngine.Random.Range(0,int.MaxValue) % 3;

		if (rand == 1) {
			ScriptsManager.OnEventWithCond("on_interview2_endtype1",broadcastList,1);
			ScriptsManager.OnEvent("on_interview3",broadcastList);
			ScriptsManager.OnEventWithCond("on_interview4_endtype2",broadcastList,1);
		} else if (rand==2) {
			ScriptsManager.OnEventWithCond("on_interview2_endtype1",broadcastList,2);
			ScriptsManager.OnEvent("on_interview3",broadcastList);
			ScriptsManager.OnEventWithCond("on_interview4_endtype2",broadcastList,2);
		} else {
			ScriptsManager.OnEventWithCond("on_interview2_endtype1",broadcastList,3);
			ScriptsManager.OnEvent("on_interview3",broadcastList);
			ScriptsManager.OnEventWithCond("on_interview4_endtype2",broadcastList,3);
		}

		ScriptsManager.OnEvent("on_interview5",broadcastList);
		// From here Update stops adding random lines, so once the interview lines run out the
		// label keeps the last one.
		isFinalMessage = true;
	}

	public void getBroadcastJump (int jumpCnt)
	{
		if(broadcastCnt <= 4) return;
		timerWait = 1f;
		timerBroadCast = 0.6f;
		resetBroadcast();
		// The jump count is passed as the condition, so the chosen line can depend on how many
		// jumps were made.
		ScriptsManager.OnEventWithCond("on_jump",broadcastList,jumpCnt);		
	}

	private void resetBroadcast ()
	{
		broadcastList.Clear();
	}

	// Update is called once per frame
	void Update ()
	{
		timerBroadCast += Time.deltaTime;

		// One line per pass; showBroadcast resets the timer, so each queued line waits a full
		// timerWait after the previous one.
		if (timerBroadCast > timerWait && broadcastList.Count > 0) {
			showBroadcast ();
		}

		// Example: with timerWait 4, a random line is queued and shown as soon as the timer passes
		// 9 seconds with nothing queued.
		if (timerBroadCast >timerWait + 5f && broadcastList.Count == 0 && !isFinalMessage) {
			timerWait = 4.0f;
			getBroadcastRand();
			showBroadcast ();
		}
	}

	private void showBroadcast ()
	{
		// Counting here is what opens the five-line gate in the event methods.
		broadcastCnt++;
		broadcastLabel.text = broadcastList [0];
		broadcastList.RemoveAt (0);
		timerBroadCast = 0f;
	}
}
