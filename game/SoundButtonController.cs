/*
 * Sets the button sprite from the stored "isSoundOff" preference: off image when it is 1, on image
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SoundButtonController : MonoBehaviour
{
	private Image buttonImage_;

	private int isImageOn = 0; //0は画像が有効。1は画像が無効

	//オン・オフの画像
	public Image onImage, offImage;

	void Start()
	{
		buttonImage_ = GetComponent<Image>();
        // A missing key reads as 0, which shows the on image.
        isImageOn = PlayerPrefs.GetInt("isSoundOff");
        if (isImageOn == 1)
        {
            buttonImage_.sprite = offImage.sprite;
        }else{
            buttonImage_.sprite = onImage.sprite;
        }
	}

	void Update()
	{
	}

	/// <summary>
	/// Shows whatever the preference currently holds, so a click reflects a toggle only if
	/// SoundController.SetSoundOnOff has already written it.
	/// </summary>
	public void OnClickBtn()
	{
		buttonImage_ = GetComponent<Image>();
        if(PlayerPrefs.GetInt("isSoundOff")==1){
            buttonImage_.sprite = offImage.sprite;
        }else{
            buttonImage_.sprite = onImage.sprite;
        }
	}


}
