/*
 * Create adds a VideoPlayer to the image target, points it at the server video path, plays it and
 * then notifies the manager. Visible stays true until Destroy.
 */
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays the content's video on the image target.
/// </summary>
public class ARPrint_Video : MonoBehaviour
{
    public GameObject imageTarget;

    private VideoPlayer mPlayer;

    public ARPrint_VideoData VideoData { get; private set; }

    public bool Visible
    {
        // Uses UnityEngine.Object's bool conversion, which turns false once the player is
        // destroyed.
        get { return mPlayer; }
    }

    public void Create(ARPrint_VideoData data)
    {
        ARPrint_Manager manager = GetComponent<ARPrint_Manager>();
        VideoData = data;
        mPlayer = imageTarget.AddComponent<VideoPlayer>();
        mPlayer.url = manager.getVideoPath(data.Url);
        mPlayer.Play();
        manager.VideoTargetInitiated();
    }

    public void Pause()
    {
        mPlayer.Pause();
    }

    public void Destroy()
    {
        Destroy(mPlayer);
    }
}
