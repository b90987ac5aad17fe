using UnityEngine;

/// <summary>
/// The plane that shows the title screen's looping video. The video is art; the plane keeps
/// whether it plays.
/// </summary>
public class VideoPlane : MonoBehaviour
{
    private bool _isPlaying;

    public void Play()
    {
        _isPlaying = true;
    }

    public void Stop()
    {
        _isPlaying = false;
    }
}
