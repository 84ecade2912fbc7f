/*
 * Runs the splash screen. The image starts fully transparent and gains 0.02 alpha per frame, so it
 * passes 1 after about 51 frames. At full alpha the clip plays once. Once the clip's playback time
 * passes 1.5 seconds, the image fades out by 0.04 per frame. When the alpha drops below zero, an
 * SDK is initialized and the Title scene loads. All steps are per frame, so their duration depends
 * on the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public AudioClip splashClip;
    private AudioSource splashSound;

    //初期表示時の暗めの画像
    private Image splashImage;
    //画像の透明度
    private float imgAlpha;

    //画像切り替えタイミングで効果音がなるフラグ
    private bool sePlay;
    //フェードアウトさせるかどうか
    private bool fadeOuting;
    //フェードインが終わるまでに停止したくないのでカウント
    private float fadeInTime = 0.5f;

    void Start()
    {
        sePlay = false;
        fadeOuting = false;

        //Imageを取得
        splashImage = GetComponent<Image>();
        //スプラッシュイメージを非表示
        splashImage.color = new Vector4(1f, 1f, 1f, 0f);

        //スプラッシュ雷効果音設定
        splashSound = gameObject.AddComponent<AudioSource>();
        splashSound.clip = splashClip;
        splashSound.loop = false;
    }

    void Update()
    {
        fadeInTime -= Time.deltaTime;
        //フェードアウト中はフェードアウトを続ける
        if(fadeOuting)
        {
            FadeOutImg();
            return;
        }
        //0.1スケールで操作しても0.1/60.0ぐらいまでのずれは発生するので
        if (splashSound.time > 1.5f){
            fadeOuting = true;
            return;
        }

        //0.02ずつ透明度を上げていく
        imgAlpha += 0.02f;

        //画像の透明度が1になれば効果音を鳴らす
        if (imgAlpha > 1f)
        {
            //１を超えないように調整
            imgAlpha = 1f;
            if (!sePlay)
            {
                sePlay = true;
                // A muted player still starts the clip, only at zero volume, because the fade-out
                // waits on the clip's playback time, which stays at 0 if it never plays.
                splashSound.Play();
                //オフなら音出さず
                if (PlayerPrefs.GetInt("isSoundOff") == 1)
                {
                    splashSound.volume = 0.0f;
                }
            }
        }

        //アルファ値を適応
        splashImage.color = new Vector4(1f, 1f, 1f, imgAlpha);
    }
    /**
     * スプラッシュ画像をフェードアウトさせる
     */
    void FadeOutImg(){
        //0.04ずつ透明度を下げていく
        imgAlpha -= 0.04f;
        // The alpha has to go below zero, not just reach it, before the scene changes.
        if(imgAlpha<0f){
            OnStartButtonClicked();
        }
        //アルファ値を適応
        splashImage.color = new Vector4(1f, 1f, 1f, imgAlpha);
    }

    public void OnStartButtonClicked()
    {
        ADGUnitySDK.initADG();
        SceneManager.LoadScene("Title");
    }
}
