/*
 * Each time the video options menu is enabled, it copies the current settings into its controls.
 * Fullscreen comes from the screen state and the quality slider from the saved quality level. The
 * text toggle, tips toggle and resolution dropdown come from saved options and the current screen
 * size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VideoOptionsBehavior : MonoBehaviour
{

	public Toggle fullscreenToggle;
	public Slider quality;
	public QualitySliderBehavior qualitySliderBehav;
	public Toggle disableTextToggle;
	public Toggle enableTipsToggle;


	public ScreenResolutions screenResolutions;

	
	void OnEnable(){
		fullscreenToggle.isOn = Screen.fullScreen;

		qualitySliderBehav.myQuality = OptionsData.saveQualityLevel;//so it can snap to the value we have saved

		// The text toggle, tips toggle and resolution controls are set only when the slider
		// reference exists.
		if (qualitySliderBehav.mySlider != null) {
			// Saved levels 0 to 5 map to slider positions in steps of 0.2, so level 3 gives 0.6.
			// Any other level leaves the slider where it was.
			if (qualitySliderBehav.myQuality == 0){
				qualitySliderBehav.mySlider.value = 0.0f;
			}
			if (qualitySliderBehav.myQuality == 1){
				qualitySliderBehav.mySlider.value = 0.2f;
			}
			if (qualitySliderBehav.myQuality == 2){
				qualitySliderBehav.mySlider.value = 0.4f;
			}
			if (qualitySliderBehav.myQuality == 3){
				qualitySliderBehav.mySlider.value = 0.6f;
			}
			if (qualitySliderBehav.myQuality == 4){
				qualitySliderBehav.mySlider.value = 0.8f;
			}
			if (qualitySliderBehav.myQuality == 5){
				qualitySliderBehav.mySlider.value = 1.0f;
			}

			qualitySliderBehav.SliderShift();

			disableTextToggle.isOn = OptionsData.muteAllText;
			enableTipsToggle.isOn = OptionsData.toolTips;
			screenResolutions.SetDropdownResolution (Screen.width, Screen.height);
		}
	}
	
	
}
