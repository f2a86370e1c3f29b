/*
 * Keeps the game's quality level and a settings slider in step. Start applies the saved level from
 * OptionsData and moves the slider to match it. SliderShift turns the slider position back into a
 * level and a label. SaveValue applies that level and persists it. Levels 0 to 5 use fixed slider
 * stops 0.2 apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySliderBehavior : MonoBehaviour {

    public Slider mySlider;
    public Text myText;
    public int myQuality = 3;

	// Use this for initialization
	void Start () {
        // Replaces any Slider assigned in the inspector with the one on this object, so the
        // component must sit on the slider itself.
        mySlider = GetComponent<Slider>();
        // The level is only re-applied when the saved level differs from the running one.
        if (QualitySettings.GetQualityLevel() != OptionsData.saveQualityLevel)
        {
            QualitySettings.SetQualityLevel(OptionsData.saveQualityLevel);
        }
        myQuality = OptionsData.saveQualityLevel;

        // Each level n from 0 to 5 maps to slider position n × 0.2, so level 3 gives 0.6;
        // SliderShift reads these stops back.
        if (myQuality == 0)
            mySlider.value = 0.0f;
        if (myQuality == 1)
            mySlider.value = 0.2f;
        if (myQuality == 2)
            mySlider.value = 0.4f;
        if (myQuality == 3)
            mySlider.value = 0.6f;
        if (myQuality == 4)
            mySlider.value = 0.8f;
        if (myQuality == 5)
            mySlider.value = 1.0f;

        // Runs the reverse mapping once so the label shows the loaded level before any user input.
        SliderShift();
	}
	
	public void SliderShift() {
        if (mySlider.value == 0.0f)
        {
            myQuality = 0;
            myText.text = "Quality: Lowest";
        }
        if (mySlider.value >= 0.2f && mySlider.value < 0.4f)
        {
            myQuality = 1;            
            myText.text = "Quality: Low";
        }
        if (mySlider.value >= 0.4f && mySlider.value < 0.6f)
        {
            myQuality = 2;            
            myText.text = "Quality: Medium";
        }
        if (mySlider.value >= 0.6f && mySlider.value < 0.8f)
        {
            myQuality = 3;            
            myText.text = "Quality: High";
        }
        if (mySlider.value >= 0.8f && mySlider.value < 1.0f)
        {
            myQuality = 4;            
            myText.text = "Quality: Higher";
        }
        if (mySlider.value == 1.0f)
        {
            myQuality = 5;            
            myText.text = "Quality: Maximum";
        }
    }

    public void SaveValue()
    {
        OptionsData.saveQualityLevel = myQuality;
        // The true argument also applies expensive changes; OptionsData holds the new level before
        // SaveStatData persists the options.
        QualitySettings.SetQualityLevel(myQuality, true);
        OptionsData.SaveStatData();
    }
}
