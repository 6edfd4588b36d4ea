// Stand-in for the car physics package's SoundController (not available here): the car's engine and
// tyre sounds as one volume; FadeOutAll fades it to silence over a second of game time. Nothing is heard.
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public float volume = 1f;
    private bool fading;

    public void FadeOutAll()
    {
        fading = true;
    }

    void Update()
    {
        if (fading) volume = Mathf.Clamp01(volume - Time.deltaTime);
    }
}
