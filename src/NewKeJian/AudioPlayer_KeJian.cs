/*
 * Audio player that gates narration clips through their AudioInf_KeJian config and ties the
 * AudioSource to Time.timeScale. OnPlay lets a non-looping clip start only while its played flag
 * is unset and sets the flag, while looping clips always start. Each update copies the time scale
 * into pitch, pauses at zero, and otherwise resumes and sets volume. Stop reports the end of
 * narration to the actor held by GameManager.
 */
using NewKeJian.Data;
using NewKeJian.Manager;
using UnityEngine;
using CyriZo.Player;
using CyriZo.Data;
namespace NewKeJian
{
    public class AudioPlayer_KeJian : BaseAudioPlayer
    {
        /// <summary>
        /// The clip table is cleared first, so the following Reset runs its ResetInfo loop over no
        /// entries before the base reset.
        /// </summary>
        public void ClearDatas()
        {
            m_AudioClipDatas.Clear();
            Reset();
        }        
        protected override void OnPlay(AudioClipData data)
        {
            AudioInf_KeJian info = data.GetConfigData<AudioInf_KeJian>();
            // The played flag makes a non-looping clip play once: another OnPlay for the same
            // config is ignored while GetPlayed returns true.
            if (!info.isLoop)
            {
                if (!info.GetPlayed())
                {
                    info.SetPlayed(true);
                    base.OnPlay(data);
                }
            }
            else
            {
                base.OnPlay(data);
            }
        }
        protected override void OnUpdate(float delta)
        {
            base.OnUpdate(delta);
            if (m_AudioSource)
            {
                // Pitch follows the game speed, so at 2x the clip plays twice as fast and at 0.5x
                // at half speed.
                m_AudioSource.pitch = Time.timeScale;
                // A zero time scale, as set when playback is paused, pauses the source; any other
                // scale resumes it below.
                if (Time.timeScale == 0)
                {
                    m_AudioSource.Pause();
                }
                else 
                {
                    // UnPause runs only when a clip is assigned and not playing, which resumes a
                    // clip paused in an earlier update.
                    if (!m_AudioSource.isPlaying && m_AudioSource.clip)
                    {
                        m_AudioSource.UnPause();
                    }
                    // Any speed other than 1x is muted, so 0.5x or 2x runs silent; volume returns
                    // to 1 only at 1x and only when GameManager._Instance exists.
                    if (Time.timeScale != 1)
                    {
                        m_AudioSource.volume = 0;
                    }
                    else if (GameManager._Instance)
                    {
                        m_AudioSource.volume = 1;
                    }
                }
            }
        }

        /// <summary>
        /// The narration has ended or been stopped.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            // Marks narration finished on the actor, so GameManager._Instance and its Actor must
            // exist when Stop is called.
            GameManager._Instance.Actor.isAudioOver = true;
        }

        public override void Reset()
        {
            // Each entry in every list of the clip table is reset before the base reset runs.
            foreach (var clipData in m_AudioClipDatas)
            {
                for (int i = 0; i < clipData.Value.Count; i++)
                {
                    clipData.Value[i].ResetInfo();
                }
            }
            base.Reset();
        }
    }
}
