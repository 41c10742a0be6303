using UnityEngine;

public class FullscreenChecker : MonoBehaviour {
	public void DoFullScreen()
	{
        if (!Screen.fullScreen)
        {
            Screen.fullScreen = true;
        }

    }

    
    // "Escape" is a special key, not a physical key, and always triggers a KeyUp event first before Application sets to windowed
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {

            SCAPI.LogBoth("exit_fullscreen", LevelUtils.GetCurrentLevelId());

        }
    }
}
