// Stand-ins for the host programs around the scripts. MoviePlayer stands for the video plug-in's
// player (it keeps the movie list and its playing, paused and loop state, logs each call, and
// draws nothing).
// Mirror stands for the reflection renderer. ARSDKFunction stands for the AR SDK object the app
// hands in (it logs the switch). GameInteraction stands for the messages to the native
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
        Report("PlayMovie");
    }

    public void Play() { m_Paused = false; Report("Play"); }
    public void Pause() { m_Paused = true; Report("Pause"); }
    public void Stop() { m_Playing = false; Report("Stop"); }
    public void LoopMovie(bool loop) { m_Loop = loop; Report("LoopMovie"); }

    /// <summary>Logs the call with the movie and its state.</summary>
    void Report(string call)
    {
        Debug.Log(string.Format("MoviePlayer.{0}: {1} ({2}{3}{4})", call, Movies.Length > 0 ? Movies[0].MovieFile : "no movie",
            m_Playing ? "playing" : "stopped", m_Paused ? ", paused" : "", m_Loop ? ", looping" : ""));
    }
}

public class Mirror : MonoBehaviour { }

public class ARSDKFunction
{
    public void SwitchToGyroTrackingMode()
    {
        Debug.Log("ARSDK: gyro tracking mode");
    }
}

public static class GameInteraction
{
    public static void MsgRemoveCWModelLoadingView() { Debug.Log("GameInteraction: MsgRemoveCWModelLoadingView"); }
    public static void MsgActiveResetButton() { Debug.Log("GameInteraction: MsgActiveResetButton"); }
    public static void MsgCanDoScreenShot() { Debug.Log("GameInteraction: MsgCanDoScreenShot"); }
}
