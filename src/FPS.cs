/*
 * Shows the average frame rate and managed heap size in a GUI text field, refreshed every
 * updateInterval seconds.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("IceEngine/Profile/FPS")]
public class FPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
 	
	private float accum;
	private int frames;
	private float timeleft;
	private string display = " ";
	private const int bytesPerMegabyte = 1048576;

    void Start()
    {
        timeleft = updateInterval;
		Profiler.enabled = true;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Sums per-frame rates scaled by timeScale, e.g. 30 frames of 1/60 s sum to 1800, and
        // 1800/30 gives 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string temp = string.Format("{0:F2}", fps);
            // Integer division, so only whole megabytes are shown.
            temp += " / " + Profiler.usedHeapSize / bytesPerMegabyte + "MB";
			display = temp;
			
			timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
	
	void OnGUI()
	{
		GUI.TextField(new Rect(0, Screen.height*0.2f, 100, 20), display);
	}
}
