/*
 * On Android, reports a conversion to the measurement plugin with the stored code and secret, once
 * at start and again each time the app resumes from pause.
 */
using UnityEngine;

public class ZucksController : MonoBehaviour {

	private const string ZUCKS_MEASURE_CODE_SP = "YOUR_ZUCKS_MEASURE_CODE";
	private const string ZUCKS_MEASURE_CODE_SP_SECRET = "YOUR_ZUCKS_MEASURE_SECRET";

	// Use this for initialization
	void Start () {
		if (Application.platform == RuntimePlatform.Android) {
			ZucksMeasurePlugin.setConversionWithcode(ZUCKS_MEASURE_CODE_SP, ZUCKS_MEASURE_CODE_SP_SECRET);
		}
	}
	
	void OnApplicationPause(bool pause) {
		if (Application.platform == RuntimePlatform.Android && pause == false) {
			ZucksMeasurePlugin.setConversionWithcode (ZUCKS_MEASURE_CODE_SP, ZUCKS_MEASURE_CODE_SP_SECRET);
		}
	}
}
