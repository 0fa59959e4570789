//**********************************************
// Class Name	: BaseAudioPlayer
// Discription	: 模型音频播放器
//**********************************************

using CyriZo.Data;
using System.Collections.Generic;
using UnityEngine;

namespace CyriZo.Player
{
    /// <summary>
    /// Plays an audio clip chosen by key and index through the AudioSource on the same GameObject,
    /// and stops it once the clip's length has run out. InitAudios stores one list per key. Play
    /// picks an entry, and OnPlay starts it and arms a countdown in m_ClipLength. Update lowers
    /// that countdown each unpaused frame and calls Stop when it expires. Awake must run before
    /// InitAudios, since it creates the dictionary.
    /// </summary>
    public class BaseAudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Key:动画名-》List
        /// m_AudioList:序号-》AudioClip
        /// </summary>
        protected Dictionary<string, List<AudioClipData>> m_AudioClipDatas;

        /// <summary>
        /// Fetched in Awake from the same GameObject, and used unchecked by every control method.
        /// </summary>
        protected AudioSource m_AudioSource;
        protected AudioClipData m_CurrentData;
        /// <summary>
        /// Seconds until the automatic stop. It is positive while counting, -1 when the clip was
        /// missing or the countdown ran out, and 0 after Stop.
        /// </summary>
        protected float m_ClipLength;
        /// <summary>
        /// While paused the end-of-clip countdown waits; UnPause, Stop or a new play clear it.
        /// </summary>
        protected bool m_IsPaused;

        //---------------------------------------初始化部分
        private void Awake()
        {
            m_AudioSource = GetComponent<AudioSource>();
            m_AudioClipDatas = new Dictionary<string, List<AudioClipData>>();

        }

        ///<summary>
        ///设置特定key值对应的音频播放列表（音频数据）
        /// </summary>
        public void InitAudios(string key, List<AudioClipData> audioList)
        {
            // A key is accepted once; a second call logs and keeps the first list. The list itself
            // is stored, so later edits to it show up here.
            if (m_AudioClipDatas.ContainsKey(key))
            {
                Debug.LogError("动画" + key + "的音频数据已存在");
                return;
            }
            m_AudioClipDatas.Add(key, audioList);
        }

        //---------------------------------------播放部分
        public void Play(string key, int id)
        {
            List<AudioClipData> audioList = null;
            if (m_AudioClipDatas.TryGetValue(key, out audioList))
            {
                if (id >= 0 && id < audioList.Count)
                {
                    OnPlay(audioList[id]);
                }
                else
                {
                    // A bad index clears m_CurrentData but leaves the AudioSource and the
                    // countdown as they were.
                    m_CurrentData = null;
                    Debug.LogError(string.Format("播放音频ID越界： 动画名：{0};   id: {1}", key, id));
                }
            }
            else
            {
                m_CurrentData = null;
                Debug.LogError("音频播放播放：动画未使用，或者动画不存在： " + key);
            }
        }
        protected virtual void OnPlay(AudioClipData data)
        {
            m_CurrentData = data;
            m_AudioSource.clip = m_CurrentData.GetClip();
            m_AudioSource.Play();
            m_IsPaused = false;

            //Wwise 无法获得实际播放时间。。。。。
            if (m_AudioSource.clip)
            {
                m_ClipLength = m_CurrentData.GetClip().length;
            }
            else
            {
                // A missing clip gives -1, which fails the greater-than-zero check in
                // OnPlayEndClear, so no countdown runs.
                m_ClipLength = -1;
            }
        }

        //---------------------------------------控制部分
        public virtual void Pause()
        {
            Debug.Log("Pause Clip");
            m_AudioSource.Pause();
            m_IsPaused = true;
           
        }
        public virtual void UnPause()
        {
            Debug.Log("UnPause Audio");
            m_IsPaused = false;
            // Resumes only when a clip is assigned; Stop and Reset leave the source without one.
            if (m_AudioSource.clip)
            {
                m_AudioSource.UnPause();
            }
        }
        public virtual void Stop()
        {
            m_AudioSource.clip = null;
            m_AudioSource.Stop();
            m_ClipLength = 0;
            m_IsPaused = false;
        }
        //---------------------------------------重置部分
        public virtual void Reset()
        {
            //重置数据
            if (m_CurrentData != null)
            { m_CurrentData.ResetInfo(); }
            m_CurrentData = null;

            //重置音源
            m_AudioSource.clip = null;
            m_AudioSource.Stop();
        }

        //---------------------------------------轮询部分
        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        protected virtual void OnUpdate(float delta)
        {
            OnPlayEndClear(delta);
        }

        protected virtual void OnPlayEndClear(float delta)
        {
            if (m_ClipLength > 0 && !m_IsPaused)
            {
                // The countdown waits while paused. Reset does not clear it, so a pending
                // countdown still calls Stop.
                m_ClipLength -= delta;
                // Stops once no time remains. A 2.0 s clip at 0.5 s frames goes 1.5, 1.0, 0.5, 0
                // and stops after 2.0 s.
                if (m_ClipLength <= 0)
                {
                    // Marks the countdown as finished; Stop then sets it to 0.
                    m_ClipLength = -1;
                    Stop();
                }
            }
        }

        //---------------------------------------接口，外部控制
        public virtual bool ToggleMute()
        {
            // Returns the new state, with true meaning muted.
            m_AudioSource.mute = !m_AudioSource.mute;
            return m_AudioSource.mute;
        }
    }
}
