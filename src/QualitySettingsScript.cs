using UnityEngine;

public class QualitySettingsScript:MonoBehaviour
{
	bool _isLowQuality;
	void Awake()
	{
		// Load the language file first as default
		Language.SwitchLanguage("EN");
		float aspect = (float)Screen.width / (float)Screen.height;
		Debug.Log("QualitySettings: AspectRatio: " + aspect + " - Width: " + Screen.width);
		// Example: 1920x1080 gives 1.78, over 1.5, so low. 1024x768 gives 1.33 with width under
		// 1030, so low. 2048x1536 gives high.
		if(aspect > 1.5f)
		{
			// Widescreen so use low quality
			PlayerPrefs.SetInt("WideScreen", 1);
			// Levels 1 and 2 index the project's quality list. The Quality pref stores 0 for low
			// and 1 for high.
			QualitySettings.SetQualityLevel(1, true);
			PlayerPrefs.SetInt("Quality", 0);
			_isLowQuality = true;
		}
		else
		{
			PlayerPrefs.SetInt("WideScreen", 0);
			if(Screen.width < 1030) // Screen is low resolution so use low quality
			{
				QualitySettings.SetQualityLevel(1, true);
				PlayerPrefs.SetInt("Quality", 0);
				_isLowQuality = true;
			}
			else // Use HIGH quality
			{
				QualitySettings.SetQualityLevel(2, true);
				PlayerPrefs.SetInt("Quality", 1);
				_isLowQuality = false;
			}
		}
		PlayerPrefs.Save();

		Debug.Log(_isLowQuality + " " + QualitySettings.GetQualityLevel() + " " + PlayerPrefs.GetInt("Quality"));
	}
}
