/*
 * Extends the base audio player so that a clip whose config is not marked loopWithAnim plays only
 * once until its data is reset. It also plays a standalone "inter" clip that stops normal clips
 * from starting while it runs, and can resume a clip at a recorded offset when an animation is
 * rolled back. OnPlay tells the parent object, through ToggleRecord, whether a clip is starting
 * fresh so the play can be recorded. OnPlayEndClear counts m_ClipLength down by the delta it is
 * given and calls Stop when it runs out, and Stop clears the inter-clip flag.
 */
using CyriZo.Data;
using CyriZo.Player;
using System.Collections.Generic;
using UnityEngine;

namespace CustomTemplet
{
    public class CustomAudioPlayer : BaseAudioPlayer
    {
        /// <summary>
        /// 退出Scale播放音频
        /// </summary>
        private bool m_IsPlayingInterClip;

        /// <summary>
        /// An inter clip is played directly with its own end-of-clip countdown, and stops normal
        /// clips from starting until it ends or is stopped.
        /// </summary>
        public void PlayInterClip(AudioClip clip)
        {
            // This only warns when the source still holds a clip; the old clip is replaced in any
            // case.
            if (m_AudioSource.clip)
            {
                Debug.LogWarning("音频文件还在播放！");
            }

            m_AudioSource.clip = clip;
            m_AudioSource.time = 0;
            m_AudioSource.Play();
            // A null clip gives -1, and OnPlayEndClear only counts down while the value is above
            // zero, so no end-of-clip Stop is ever scheduled.
            m_ClipLength = clip ? clip.length : -1;
            m_IsPaused = false;

            // Set last so that any OnPlay call made while this clip runs skips normal playback
            // until Stop clears the flag.
            m_IsPlayingInterClip = true;
        }

        protected override void OnPlay(AudioClipData data)
        {
            // Sends true only when the clip has not been played yet, so the parent records this
            // audio for rollback; a repeat play sends false instead.
            ToggleRecord(!data.GetConfigData<CustomAudioInfData>().GetPlayed());

            // GetPlayed can only become true for data whose loopWithAnim is false, because
            // SetPlayed does nothing otherwise, so looping clips replay every time.
            if (!data.GetConfigData<CustomAudioInfData>().GetPlayed())          //播放过的音频交互不再播放
            {
                data.GetConfigData<CustomAudioInfData>().SetPlayed();

                // While an inter clip is playing, the clip is still marked played but never
                // started, so it will not sound again until its data is reset.
                if (!m_IsPlayingInterClip)
                {
                    // Rewinds the source before base playback starts, so a clip does not continue
                    // from an earlier offset.
                    m_AudioSource.time = 0;
                    base.OnPlay(data);
                }
            }

        }
        /// <summary>
        /// 动画回溯时调用，用以记录播放过的音频信息
        /// </summary>
        /// <param name="able"></param>
        private void ToggleRecord(bool able)
        {
            // Routing is decided by the object's name: any name containing "AudioPlayer" reports
            // to ToggleRecordAudio, and only the exact name "SoundPlayer" reports to
            // ToggleRecordSound. Any other name sends nothing.
            if (gameObject.name.Contains("AudioPlayer"))
            {
                transform.parent.SendMessage("ToggleRecordAudio", able);
            }
            else if (gameObject.name.Equals("SoundPlayer"))
            {
                transform.parent.SendMessage("ToggleRecordSound", able);
            }
        }

        /// <summary>
        /// 动画回溯时调用，用以播放、续播音频
        /// </summary>
        /// <param name="key">所属动画</param>
        /// <param name="id">音频ID</param>
        public void Play_Back(string key, int id, float time)
        {
            List<AudioClipData> datas = null;
            // An unknown animation key or an out-of-range id clears m_CurrentData and only logs an
            // error, so nothing plays.
            if (m_AudioClipDatas.TryGetValue(key, out datas))
            {
                if (id >= 0 && id < datas.Count)
                {
                    m_CurrentData = datas[id];
                    OnPlay_Back(datas[id], time);
                }
                else
                {
                    m_CurrentData = null;
                    Debug.LogError(string.Format("播放音频ID越界： 动画名：{0};   id: {1}", key, id));
                }
            }
            else
            {
                m_CurrentData = null;
                Debug.LogError("音频未播放：动画未使用，或者动画不存在： " + key);
            }
        }

        protected virtual void OnPlay_Back(AudioClipData data, float time)
        {
            AudioClip clip = data.GetClip();
            // An offset at or past the clip's length does not play anything and sets m_ClipLength
            // to -1, so no countdown runs.
            if (clip && clip.length > time)
            {
                m_AudioSource.clip = clip;
                // The offset is applied after Play is called. Only the remaining time is counted
                // down: with a 10 s clip resumed at 3.5 s, OnPlayEndClear stops it after 6.5 s.
                m_AudioSource.Play();
                m_AudioSource.time = time;
                m_ClipLength = clip.length - time;
                m_IsPaused = false;
            }
            else
            {
                m_ClipLength = -1;
            }
        }

        protected override void OnPlayEndClear(float delta)
        {
            // No time is counted while the player is paused, so the stop moves back by the length
            // of the pause.
            if (m_ClipLength > 0 && !m_IsPaused)
            {
                m_ClipLength -= delta;
                // The clip stops once no time remains.
                if (m_ClipLength <= 0)
                {
                    // Set to -1 before Stop so the countdown cannot fire a second time.
                    m_ClipLength = -1;
                    Stop();
                }
            }
        }

        public override void Stop()
        {
            base.Stop();
            // Cleared after base.Stop so that the next OnPlay can start normal clips again.
            m_IsPlayingInterClip = false;
        }

        public override void Reset()
        {
            if (m_AudioClipDatas == null)
            {
                return;
            }
            // Calls ResetInfo on every clip data of every animation; unlike Reset(string), this
            // does not stop playback.
            foreach (var datas in m_AudioClipDatas)
            {
                for (int i = 0; i < datas.Value.Count; i++)
                {
                    datas.Value[i].ResetInfo();
                }
            }
        }
        public void Reset(string animName)
        {
            // Stops whatever is playing and rewinds the source first, then resets only this
            // animation's clip data. An unknown name leaves the data as it is.
            Stop();
            m_AudioSource.time = 0;
            if (m_AudioClipDatas == null)
            {
                return;
            }
            List<AudioClipData> datas = null;
            if (m_AudioClipDatas.TryGetValue(animName, out datas))
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    datas[i].ResetInfo();
                }
            }
        }
    }
}
