// Stand-ins for the host programs around the scripts. MoviePlayer stands for the video plug-in's
// player (it keeps the movie list and its playing, paused and loop state; it draws nothing).
// Mirror stands for the reflection renderer. ARSDKFunction stands for the AR SDK object the app
// hands in (it records the tracking mode). GameInteraction stands for the messages to the native
// app (each is logged).
using System;
using UnityEngine;

public class MoviePlayer : MonoBehaviour
{
    public enum Movie_Type { LOCAL, STREAMING }

    [Serializable]
    public class Movie
    {
        public string MovieFile;
        public Movie_Type Type;
    }

    public Movie[] Movies = new Movie[0];
    [NonSerialized] bool m_Playing, m_Paused, m_Loop;

    public void PlayMovie()
    {
        m_Playing = Movies.Length > 0 && !string.IsNullOrEmpty(Movies[0].MovieFile);
        m_Paused = false;
        Debug.Log("MoviePlayer.PlayMovie: " + (m_Playing ? Movies[0].MovieFile : "nothing to play"));
    }

    public void Play() { m_Paused = false; }
    public void Pause() { m_Paused = true; }
    public void Stop() { m_Playing = false; }
    public void LoopMovie(bool loop) { m_Loop = loop; }
}

public class Mirror : MonoBehaviour { }

public class ARSDKFunction
{
    public bool m_IsGyroTracking;

    public void SwitchToGyroTrackingMode()
    {
        m_IsGyroTracking = true;
        Debug.Log("ARSDK: gyro tracking mode");
    }
}

public static class GameInteraction
{
    public static void MsgRemoveCWModelLoadingView() { Debug.Log("GameInteraction: MsgRemoveCWModelLoadingView"); }
    public static void MsgActiveResetButton() { Debug.Log("GameInteraction: MsgActiveResetButton"); }
    public static void MsgCanDoScreenShot() { Debug.Log("GameInteraction: MsgCanDoScreenShot"); }
}
