/*
 * Replays a video with a gap of pause_length seconds between plays, starting on enable unless
 * on_start is off.
 */
using GaldeRex.Coroutines;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class LoopWithPause : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer video_player;
    [SerializeField]
    private float pause_length;
    [SerializeField]
    private bool on_start = true;

    private void OnEnable()
    {
        if(on_start)
            startLoop();
    }

    public void startLoop() => CoroutineLibrary.start(loopVideo(), this);

    public IEnumerator loopVideo()
    {
        // Built-in looping is turned off so the player stays stopped during the pause instead of
        // restarting on its own.
        video_player.isLooping = false;
        while (true)
        {
            video_player.Play();
            // Waits the clip's full length in seconds, converted from double, then the pause,
            // before Play runs again.
            yield return CoroutineLibrary.wait((float)video_player.length);
            yield return CoroutineLibrary.wait(pause_length);
        }
    }
}
