/*
 * Controls a MoviePlayer on the same GameObject for a single streaming movie. SetMoviesPath must
 * run first. It fetches the player and replaces its movie list with one entry for the given path.
 * Until then, the methods that call the player do nothing. loadNext swaps that entry's file and
 * restarts. openVideoPlane shows the MeshRenderer after 0.9 seconds.
 */
using UnityEngine;

/// <summary>
/// 视频控制
/// </summary>
// 专门播放移动视频
public class MoviePlayTrackControl : MonoBehaviour {

    void Update()
    {

    }

    void Start()
    {
    }

    private MoviePlayer.Movie customMovie;
    private MoviePlayer m_MoviePlayer;

    /// <summary>
    /// 设置视频路径
    /// </summary>
    /// <param name="moviePath"></param>
    public void SetMoviesPath(string moviePath)
    {
        // A null or empty path returns early, leaving any earlier movie list in place.
        if (moviePath == null || moviePath.Equals(string.Empty))
        {
            return;
        }

        if (m_MoviePlayer == null)
        {
            m_MoviePlayer = GetComponent<MoviePlayer>();
        }
        customMovie = new MoviePlayer.Movie();
        customMovie.MovieFile = moviePath;
        customMovie.Type = MoviePlayer.Movie_Type.STREAMING;
        // Replaces the whole list, so only this movie can play.
        m_MoviePlayer.Movies = new MoviePlayer.Movie[1];
        m_MoviePlayer.Movies[0] = customMovie;
    }
    public void startPlayMoive()
    {
        if (m_MoviePlayer == null)
        {
            return;
        }

        m_MoviePlayer.PlayMovie();
    }

    public void play()
    {
        if (m_MoviePlayer != null)
            m_MoviePlayer.Play();
    }
    public void pause()
    {

        if (m_MoviePlayer != null)
            m_MoviePlayer.Pause();
    }

    /// <summary>
    /// 循环播放
    /// </summary>
    /// <param name="bl"></param>
    public void LoopMovie(bool bl)
    {
        if (m_MoviePlayer != null)
        {
            m_MoviePlayer.LoopMovie(bl);
        }
    }
    public void stop()
    {
        if (m_MoviePlayer != null)
            m_MoviePlayer.Stop();
    }

    /// <summary>
    /// 无缝加载下一个视频
    /// </summary>
    /// <param name="moviePath">Movie path.</param>
    public void loadNext(string moviePath)
    {
        if (m_MoviePlayer != null)
        {
            m_MoviePlayer.Stop();
            // Movies[0] exists here, because m_MoviePlayer is only set by SetMoviesPath, which
            // fills that slot.
            m_MoviePlayer.Movies[0].MovieFile = moviePath;
            m_MoviePlayer.PlayMovie();
        }
    }
    public void testLoadMovie()
    {
        loadNext("/storage/emulated/0/DreamBook/89EAC98347074305A86A6F1AA24687BE/test2.mov");
    }

    public void openVideoPlane()
    {
        // Invoke finds the method by name, so renaming iPlayMovie breaks this delay.
        Invoke("iPlayMovie", 0.9f);

    }

    public void iPlayMovie()
    {
        this.GetComponent<MeshRenderer>().enabled = true;
        // play the render.
    }

    public float rat = 1;

    public void resetMovie()
    {
        if (m_MoviePlayer != null)
        {
            // Clears the file name but keeps the single entry, so loadNext can still fill it.
            m_MoviePlayer.Movies[0].MovieFile = null;
        }
    }
}
