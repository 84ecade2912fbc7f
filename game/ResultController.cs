/*
 * Shows the result panel once PlayerController calls ShowAd. It fills in the formatted score, two
 * score-dependent lines from ScriptsManager and a distance note, shows ads and takes a screenshot.
 * Update then reveals the start button 0.7 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Security.Cryptography;

public class ResultController : MonoBehaviour
{
    public GameObject soundOb;
    public SoundController soundCtl;
    //結果画面のパネル
    public GameObject resultPannel;
    //GameController
    public GameConroller gameCtl;
    //インタビュー取得するフォーム
    public BroadCastController broadcast;
    private int presentDistance;
    //エフェクト表示時間
    private float scoreTime;
    private float startBtnTime;
    public GameObject startBtn;
    private bool isShowStartBtn;
    private bool isResultShow;
    private bool isShowOneTime;
    private int targetScore;
    public List<string> shouList = new List<string>();
    public Text txt1;
    public Text txt2;
    public Text scoreLabel;
    public Text explain;

    void Start()
    {
        //エフェクト表示時間の初期化
        this.scoreTime = 0.035f;
        //ボタン
        startBtn.SetActive(false);
        startBtnTime = 0.7f;
        isShowStartBtn = false;
        isResultShow = false;
        isShowOneTime = false;
    }

    //リザルト画面のパネルを表示する
    public void ShowAd()
    {
        // PlayerController calls this on every frame after its end timer, so isShowOneTime turns
        // all calls after the first into no-ops.
        if (!isShowOneTime)
        {
            ScriptsManager.Init(true);
            broadcast.SetInterview();
            resultPannel.SetActive(true);
            ADGUnitySDK.showInterADG();
            ADGUnitySDK.showADG();
            ADGUnitySDK.resumeADG();
            SetRewordTxt(gameCtl.ScoreSum());
            // The format groups thousands, so 12345 shows as 12,345m using the current culture's
            // separator.
            scoreLabel.text = string.Format("{0:#,##0}", gameCtl.ScoreSum()) + "m";
            //加算項目を説明文にする
            String scoreInfo = String.Empty;
            String finishInfo = String.Empty;
            String distanceInfo = String.Empty;
            distanceInfo = "距離 +" + gameCtl.ScoreDistance();
            explain.text = scoreInfo + finishInfo + distanceInfo;
            //スクショ
            Application.CaptureScreenshot("screenShot.png");
            isResultShow = true;
            isShowOneTime = true;
        }
    }
    //スコアに応じたセリフを設定する
    private void SetRewordTxt(int gScore)
    {
        // Picks the highest threshold the score strictly exceeds; everything up to 500 maps to
        // 100. For example, 4200 gives 4000, and exactly 5000 also gives 4000.
        int mode = 0;
        if (gScore > 10000)
        {
            mode = 10000;
        }
        else if (gScore > 5000)
        {
            mode = 5000;
        }
        else if (gScore > 4000)
        {
            mode = 4000;
        }
        else if (gScore > 3000)
        {
            mode = 3000;
        }
        else if (gScore > 2000)
        {
            mode = 2000;
        }
        else if (gScore > 1000)
        {
            mode = 1000;
        }
        else if (gScore > 500)
        {
            mode = 500;
        }
        else if (gScore >= 100)
        {
            mode = 100;
        }
        else if (gScore < 100)
        {
            mode = 100;
        }
        //セリフを取得する
        ScriptsManager.OnEventWithCond("on_reward", shouList, mode);
        // Reads the first two lines placed in shouList by OnEventWithCond.
        txt1.GetComponent<Text>().text = shouList[0];
        txt2.GetComponent<Text>().text = shouList[1];

    }
    private int getRand()
    {
        return UnityEngine.Random.Range(0, int.MaxValue);
    }
    //スタートボタン
    private void OnStartButtonClicked()
    {
        SceneManager.LoadScene("Main");
    }
    //タイトルボタン
    public void OnTitleButtonClicked()
    {
        SceneManager.LoadScene("Title");
    }
    void Update()
    {
        if (isResultShow == false)
        {
            return;
        }
        scoreTime -= Time.deltaTime;
        startBtnTime -= Time.deltaTime;
        // Update returns early until the panel is shown, so the 0.7 s delay counts from ShowAd.
        if (startBtnTime < 0 && !isShowStartBtn)
        {
            isShowStartBtn = true;
            startBtn.SetActive(true);
        }
    }
}
