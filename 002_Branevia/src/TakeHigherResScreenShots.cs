/*
 * When the TakeScreenshot flag is set, saves one screenshot named after ScreenShotName plus .png
 * at the screen size times ScaleMultiplier, then clears the flag.
 */
using UnityEngine;

public class TakeHigherResScreenShots : MonoBehaviour 
{
    public bool TakeScreenshot;

    public string ScreenShotName = string.Empty;

    public int ScaleMultiplier = 1;

    void Start()
    {
        // An empty name falls back to "Screenshot", giving Screenshot.png.
        if (ScreenShotName == string.Empty)
            ScreenShotName = "Screenshot";
    }

    void Update()
    {
        if(TakeScreenshot)
        {
            Application.CaptureScreenshot(ScreenShotName +".png", ScaleMultiplier);
            TakeScreenshot = false;
        }
    }
}
