/*
 * Fills a resolution dropdown with the monitor's modes up to 2560 wide and applies the chosen one,
 * clamping anything taller than 1440 to 2560x1440. Start registers the change listener before
 * filling the list, so preselecting the saved mode applies it at once. The static justStarted flag
 * hides the clamp warning during that first fill only. SaveResolutionInfo copies the live screen
 * size, refresh rate and fullscreen toggle into OptionsData and saves it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class ScreenResolutions : MonoBehaviour 
{
	private Resolution[] resolutions;
	
	public Dropdown dropdownMenu;
	
	MainMenuManagerBehavior menuBehavior;
    public const int maxWidth = 2560;
    public const int maxHeight = 1440;
    private static bool justStarted = true;

    void Start()
    {
        // Only width is filtered, so a mode such as 2560x1600 stays listed and is clamped by the
        // listener.
        resolutions = Screen.resolutions.Where(resolution => resolution.width <= maxWidth).ToArray();
        dropdownMenu.onValueChanged.AddListener(delegate { 
            int newWidth = resolutions[dropdownMenu.value].width; 
            int newHeight = resolutions[dropdownMenu.value].height;

            // Selections under 480 on either side are ignored.
            if(newWidth >= 480 && newHeight >= 480){
                if(newWidth > maxWidth || newHeight > maxHeight){
                    //only pop up the warning message if it's not the startup screen as this gives a warning whenever you choose a higher resolution than what's listed, which may scare newbies
                    if(!justStarted){
                        TechLogCanvasBehavior.SetDisplayString("Resolution defaulting to"+maxWidth+"x"+maxHeight+" to avoid DPI scaling issues", 90);
                    }
                    Screen.SetResolution(maxWidth,maxHeight,Screen.fullScreen);
                }
                else{
                    Screen.SetResolution(newWidth,newHeight,Screen.fullScreen);
                }
            }
        });
        // Removes three placeholder options, so the dropdown must start with at least three. Index
        // i only matches resolutions[i] if those three were the only options.
        dropdownMenu.options.RemoveRange(0, 3);
        for(int i = 0; i < resolutions.Length; i++)
        {
            dropdownMenu.options.Add(new Dropdown.OptionData(ResToString(resolutions[i])));

            if (resolutions[i].width == OptionsData.screenWidth
                && resolutions[i].height == OptionsData.screenHeight
                && resolutions[i].refreshRate == OptionsData.refreshRate)
            {
                // Setting value fires the listener, which applies the saved mode while justStarted
                // still suppresses the warning.
                dropdownMenu.value = i;
            }
        }
        justStarted = false;
    }

	public void SetDropdownResolution(int width, int height)
	{
		for (int i = 0; i < resolutions.Length; i++)
		{
			Resolution set = resolutions[i];
			// Refresh rate is ignored here, so the first listed mode of that size wins.
			if (set.width == width && set.height == height)
			{
				dropdownMenu.value = i;
				break;
			}
		}
	}

	string ResToString(Resolution res)
	{
		return res.width + " x " + res.height + " @" + res.refreshRate + " hz";
	} 

    public void SaveResolutionInfo(){
        OptionsData.screenWidth = Screen.width;
        OptionsData.screenHeight = Screen.height;
        OptionsData.refreshRate = Screen.currentResolution.refreshRate;
        
       
        GameObject FullScreenToggle = GameObject.Find("FullScreenToggle");
        if (FullScreenToggle != null)
        {
            Toggle fullScreenToggle = FullScreenToggle.GetComponent<Toggle>();
            if (fullScreenToggle != null)
            {
                OptionsData.fullscreen = fullScreenToggle.isOn;
            }
        }
        // A size below 480 on either side is neither saved nor applied.
        if(OptionsData.screenWidth >= 480 && OptionsData.screenHeight >= 480){
            OptionsData.SaveStatData();
            if (OptionsData.screenWidth >= 480 && OptionsData.screenHeight >= 480)
            {
                Screen.SetResolution(OptionsData.screenWidth, OptionsData.screenHeight, OptionsData.fullscreen, OptionsData.refreshRate);
            }
        }
    }
}
