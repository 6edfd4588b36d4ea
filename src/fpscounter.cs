using UnityEngine;

public class fpscounter : MonoBehaviour
{
    public float updateInterval = 0.5f;
    public UILabel label;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    void Start()
    {

        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // This averages per-frame FPS. Frames of 0.02 s and 0.04 s give (50 + 25) / 2 = 37.5, not
        // 33.3. Because it is scaled by timeScale, it reads 0 while timeScale is 0.
        if (Time.deltaTime > 0) accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            label.text = System.String.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

}
