/*
 * Plays background music and sound effects by string key. Start adds one AudioSource per clip to
 * this GameObject: title and four BGM sources loop, every other source plays once. Most effects
 * are set to volume 0.7, while the title, BGM, button and high score sources keep the default
 * volume. PlayBgm and PlaySe return without playing while isSoundOff is 1, and unknown keys do
 * nothing. SetSoundOnOff flips the persisted "isSoundOff" preference. Start must run before any
 * play or stop call, because the private sources are null until then.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioClip titleClip;
    private AudioSource titleSound;

    public AudioClip bgmClip1;
    private AudioSource bgmSound1;
    public AudioClip bgmClip2;
    private AudioSource bgmSound2;
    public AudioClip bgmClip3;
    private AudioSource bgmSound3;
    public AudioClip bgmClip4;
    private AudioSource bgmSound4;

    public AudioClip jump1Clip;
    private AudioSource jump1Sound;
    public AudioClip jump2Clip;
    private AudioSource jump2Sound;
    public AudioClip jump3Clip;
    private AudioSource jump3Sound;

    public AudioClip deadClip0;
    private AudioSource deadSound0;
    public AudioClip deadClip1;
    private AudioSource deadSound1;
    public AudioClip deadClip2;
    private AudioSource deadSound2;
    public AudioClip deadClip3;
    private AudioSource deadSound3;
    public AudioClip deadClip4;
    private AudioSource deadSound4;
    public AudioClip deadClip5;
    private AudioSource deadSound5;
    public AudioClip deadClip6;
    private AudioSource deadSound6;
    public AudioClip deadClip7;
    private AudioSource deadSound7;

    public AudioClip colWinClip;
    private AudioSource colWinSound;
    public AudioClip colLoseClip;
    private AudioSource colLoseSound;

    public AudioClip btnClip;
    private AudioSource btnSound;

    public AudioClip landingClip;
    private AudioSource landingSound;

    public AudioClip gameStartClip;
    private AudioSource gameStartSound;

    public AudioClip gameOverClip;
    private AudioSource gameOverSound;
    public AudioClip highScoreClip;
    private AudioSource highScoreSound;

    public AudioClip moveClip1;
    /// <summary>
    /// Public, but Start replaces any assigned source with a newly added one.
    /// </summary>
    public AudioSource moveSound1;

    public AudioClip moveClip2;
    public AudioSource moveSound2;

    /// <summary>
    /// Mirrors the "isSoundOff" preference: 1 means muted, 0 means sound on.
    /// </summary>
    public int isSoundOff = 0;

    void Start()
    {
        isSoundOff = PlayerPrefs.GetInt("isSoundOff");
        //タイトルＢＧＭ設定
        titleSound = gameObject.AddComponent<AudioSource>();
        titleSound.clip = titleClip;
        titleSound.loop = true;

        //BGM設定1
        bgmSound1 = gameObject.AddComponent<AudioSource>();
        bgmSound1.clip = bgmClip1;
        bgmSound1.loop = true;
        //BGM設定2
        bgmSound2 = gameObject.AddComponent<AudioSource>();
        bgmSound2.clip = bgmClip2;
        bgmSound2.loop = true;
        //BGM設定3
        bgmSound3 = gameObject.AddComponent<AudioSource>();
        bgmSound3.clip = bgmClip3;
        bgmSound3.loop = true;
        //BGM設定4
        bgmSound4 = gameObject.AddComponent<AudioSource>();
        bgmSound4.clip = bgmClip4;
        bgmSound4.loop = true;

        //ボタン
        btnSound = gameObject.AddComponent<AudioSource>();
        btnSound.clip = btnClip;
        btnSound.loop = false;

        //ゲームスタート
        gameStartSound = gameObject.AddComponent<AudioSource>();
        gameStartSound.clip = gameStartClip;
        gameStartSound.loop = false;
        gameStartSound.volume = 0.7f;

        //ハイスコア
        highScoreSound = gameObject.AddComponent<AudioSource>();
        highScoreSound.clip = highScoreClip;
        highScoreSound.loop = false;


        //dead0
        deadSound0 = gameObject.AddComponent<AudioSource>();
        deadSound0.clip = deadClip0;
        deadSound0.loop = false;
        deadSound0.volume = 0.7f;
        //dead1
        deadSound1 = gameObject.AddComponent<AudioSource>();
        deadSound1.clip = deadClip1;
        deadSound1.loop = false;
        deadSound1.volume = 0.7f;
        //dead2
        deadSound2 = gameObject.AddComponent<AudioSource>();
        deadSound2.clip = deadClip2;
        deadSound2.loop = false;
        deadSound2.volume = 0.7f;
        //dead3
        deadSound3 = gameObject.AddComponent<AudioSource>();
        deadSound3.clip = deadClip3;
        deadSound3.loop = false;
        deadSound3.volume = 0.7f;
        //dead4
        deadSound4 = gameObject.AddComponent<AudioSource>();
        deadSound4.clip = deadClip4;
        deadSound4.loop = false;
        deadSound4.volume = 0.7f;
        //dead5
        deadSound5 = gameObject.AddComponent<AudioSource>();
        deadSound5.clip = deadClip5;
        deadSound5.loop = false;
        deadSound5.volume = 0.7f;
        //dead6
        deadSound6 = gameObject.AddComponent<AudioSource>();
        deadSound6.clip = deadClip6;
        deadSound6.loop = false;
        deadSound6.volume = 0.7f;
        //dead7
        deadSound7 = gameObject.AddComponent<AudioSource>();
        deadSound7.clip = deadClip7;
        deadSound7.loop = false;
        deadSound7.volume = 0.7f;

        //ジャンプ1設定
        jump1Sound = gameObject.AddComponent<AudioSource>();
        jump1Sound.clip = jump1Clip;
        jump1Sound.loop = false;
        jump1Sound.volume = 0.7f;
        //ジャンプ2設定
        jump2Sound = gameObject.AddComponent<AudioSource>();
        jump2Sound.clip = jump2Clip;
        jump2Sound.loop = false;
        jump2Sound.volume = 0.7f;
        //ジャンプ3設定
        jump3Sound = gameObject.AddComponent<AudioSource>();
        jump3Sound.clip = jump3Clip;
        jump3Sound.loop = false;
        jump3Sound.volume = 0.7f;

        //着地
        landingSound = gameObject.AddComponent<AudioSource>();
        landingSound.clip = landingClip;
        landingSound.loop = false;
        landingSound.volume = 0.7f;

        //柱衝突勝ち
        colWinSound = gameObject.AddComponent<AudioSource>();
        colWinSound.clip = colWinClip;
        colWinSound.loop = false;
        colWinSound.volume = 0.7f;
        //柱衝突負け
        colLoseSound = gameObject.AddComponent<AudioSource>();
        colLoseSound.clip = colLoseClip;
        colLoseSound.loop = false;
        colLoseSound.volume = 0.7f;

        //左右移動１
        moveSound1 = gameObject.AddComponent<AudioSource>();
        moveSound1.clip = moveClip1;
        moveSound1.loop = false;
        moveSound1.volume = 0.7f;
        //左右移動２
        moveSound2 = gameObject.AddComponent<AudioSource>();
        moveSound2.clip = moveClip2;
        moveSound2.loop = false;
        moveSound2.volume = 0.7f;

        //ゲームオーバー
        gameOverSound = gameObject.AddComponent<AudioSource>();
        gameOverSound.clip = gameOverClip;
        gameOverSound.loop = false;
        gameOverSound.volume = 0.7f;
    }

    /// <summary>
    /// Stops only the title source.
    /// </summary>
    void StopBgm(){
        titleSound.Stop();
    }

    public void SetSoundOnOff(){
        if(PlayerPrefs.GetInt("isSoundOff")==0){
            // The field is updated before PlayBgm runs in the other branch, because PlayBgm
            // returns early while it is 1.
            PlayerPrefs.SetInt("isSoundOff", 1);
            isSoundOff = 1;
            StopBgm();
        }
        else{
            PlayerPrefs.SetInt("isSoundOff",0);
            isSoundOff = 0;
            PlayBgm("title");
        }
        // Writes the changed preference to storage so the setting survives a restart.
        PlayerPrefs.Save();
    }

    public void PlayBgm(string bgmName)
    {
        if (isSoundOff == 1)
        {
            return;
        }
        switch (bgmName)
        {
            case "bgm":
                //ステージによって流すBGM１～４までかぶらない様に
                //ステージレベルは2000スコアごとに増加
                int scoreLevel = PlayerPrefs.GetInt("Score");
                // The level picks how many BGM tracks are in play: Score 4500 gives level 3, so
                // the index is 0, 1 or 2 and bgm1 to bgm3 can be chosen. Exactly 2000 still counts
                // as level 1.
                int bgmLevel = 1;
                if(scoreLevel > 6000){
                    bgmLevel = 4;
                }else if(scoreLevel > 4000){
                    bgmLevel = 3;
                }else if(scoreLevel > 2000){
                    bgmLevel = 2;
                }
                // getRand is never negative, so the remainder lies between 0 and bgmLevel minus 1,
                // and index 3 is reachable only at level 4.
                int randBgmIndex = getRand() % bgmLevel;
                if(randBgmIndex == 3){
                    bgmSound4.Play();
                }
                else if(randBgmIndex == 2){
                    bgmSound3.Play();
                }
                else if(randBgmIndex == 1){
                    bgmSound2.Play();
                }else{
                    bgmSound1.Play();
                }
                break;
            case "title":
                titleSound.Play();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops only the two move sources; other effects keep playing.
    /// </summary>
    public void StopSeAll()
    {
        if(moveSound1.isPlaying){
            moveSound1.Stop();
        }
        if(moveSound2.isPlaying){
            moveSound2.Stop();
        }
    }

    int getRand(){
        // The integer overload excludes the maximum, so results run from 0 to int.MaxValue minus
        // 1.
        return Random.Range(0,int.MaxValue);
    }

    public void PlaySe(string seName)
    {
        if (isSoundOff == 1)
        {
            return;
        }
        switch (seName)
        {
            case "btn":
                btnSound.Play();
                break;
            case "gamestart":
                gameStartSound.Play();
                break;
            case "highscore":
                highScoreSound.Play();
                break;
            case "dead0":
                deadSound0.Play();
                break;
            case "dead1":
                deadSound1.Play();
                break;
            case "dead2":
                deadSound2.Play();
                break;
            case "dead3":
                deadSound3.Play();
                break;
            case "dead4":
                deadSound4.Play();
                break;
            case "dead5":
                deadSound5.Play();
                break;
            case "dead6":
                deadSound6.Play();
                break;
            case "dead7":
                deadSound7.Play();
                break;
            case "jump1":
                jump1Sound.Play();
                break;
            case "jump2":
                jump2Sound.Play();
                break;
            case "jump3":
                jump3Sound.Play();
                break;
            case "landing":
                landingSound.Play();
                break;
            case "colwin":
                colWinSound.Play();
                break;
            case "collose":
                colLoseSound.Play();
                break;
            case "move1":
                moveSound1.Play();
                break;
            case "move2":
                moveSound2.Play();
                break;
            case "gameover":
                gameOverSound.Play();
                break;
            default:
                break;
        }
    }
}
