/*
 * Title screen: shows the best distance and a six-place ranking read from PlayerPrefs, starts the
 * title music and logs analytics events. It loads the Main scene 0.3 seconds after Start is
 * pressed. The ranking panel is filled once in Start and stays hidden until ClickRankOn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleController : MonoBehaviour
{
		//スコアの表示
    public Text scoreLabel;
    public GameObject soundOb;
		public SoundController soundCtl;
    public GoogleAnalyticsV3 googleAnalytics;
		public Toggle radio1;
		public Toggle radio2;
		public Toggle radio3;
		public GameObject rank;
		public Text no1;
		public Text no2;
		public Text no3;
		public Text no4;
		public Text no5;
		public Text no6;
		private float waitTime;
		private bool isClicked; 
		private bool firstSoundStart;
		
    void Start()
    {
        // Finds the sound object by tag, replacing whatever was assigned in the inspector.
        soundOb = GameObject.FindGameObjectWithTag ("SoundCtl");
        soundCtl = soundOb.GetComponent<SoundController>();
        firstSoundStart = false;
        
        waitTime = 0.3f;
        isClicked = false;
        
        // A missing key reads as 0, so the label keeps its default text until a score above 0 is
        // stored. A score of 12345 shows as "12,345m".
        if(PlayerPrefs.GetInt("Score") > 0)
        {
            scoreLabel.text = string.Format("{0:#,##0}",PlayerPrefs.GetInt("Score"))+"m";
        }
        
        UpdateRanking();
				rank.SetActive(false);
        
        //バナーを表示
        ADGUnitySDK.showADG();

				googleAnalytics.LogScreen ("Title Screen");
				googleAnalytics.LogEvent("title", "test", "test", 1);
				googleAnalytics.DispatchHits();
    }
    
    
    void Update ()
    {
        // The title BGM starts on the first Update, and only once.
        if(firstSoundStart == false)
        {
            firstSoundStart = true;
            soundCtl.PlayBgm("title");
        }
        // Counts down 0.3 s from the click, so the scene changes shortly after the button sound
        // starts.
        if(isClicked)
        {
            waitTime -= Time.deltaTime;
            if(waitTime < 0.0f)
            {
                SceneManager.LoadScene("Main");
            }
        }
    }
		
		private void UpdateRanking()
		{
				// Missing keys read as 0 and are shown as "n. 0m".
				int rank1 = PlayerPrefs.GetInt("rank1");
				int rank2 = PlayerPrefs.GetInt("rank2");
				int rank3 = PlayerPrefs.GetInt("rank3");
				int rank4 = PlayerPrefs.GetInt("rank4");
				int rank5 = PlayerPrefs.GetInt("rank5");
				int rank6 = PlayerPrefs.GetInt("rank6");
				
				if(rank1 > 0)
				{
						no1.text = "1. "+ string.Format("{0:#,##0}",rank1)+"m";
				}else{
						no1.text = "1. 0m";
				}
				if(rank2 > 0)
				{
						no2.text = "2. "+ string.Format("{0:#,##0}",rank2)+"m";
				}else{
						no2.text = "2. 0m";
				}
				if(rank3 > 0)
				{
						no3.text = "3. "+ string.Format("{0:#,##0}",rank3)+"m";
				}else{
						no3.text = "3. 0m";
				}
				if(rank4 > 0)
				{
						no4.text = "4. "+ string.Format("{0:#,##0}",rank4)+"m";
				}else{
						no4.text = "4. 0m";
				}
				if(rank5 > 0)
				{
						no5.text = "5. "+ string.Format("{0:#,##0}",rank5)+"m";
				}else{
						no5.text = "5. 0m";
				}
				if(rank6 > 0)
				{
						no6.text = "6. "+ string.Format("{0:#,##0}",rank6)+"m";
				}else{
						no6.text = "6. 0m";
				}
		}
   /// <summary>
   /// waitTime is not reset here, so extra clicks do not delay the scene change.
   /// </summary>
   public void OnStartButtonClicked()
    {
        soundCtl.PlaySe("btn");
        isClicked = true;
    }
    
    public void ClickRankOn()
    {
        rank.SetActive(true);
    }
    public void ClickRankOff()
    {
        rank.SetActive(false);
    }
}
