/*
 * Adds animation rollback to the base avatar. Each played animation gets a RecordAnim that counts
 * how long it has run and which word tags, effects, audio, sound and UI images it showed. When the
 * next animation is started with AnimBackType.ToLast, the outgoing record is pushed on a stack;
 * PlayNext can later pop it, replay that state at its saved position, and send each saved
 * "id_time" string to the parent's *_Back handlers. The Play/Stop methods pass work to the parent
 * object through SendMessage and keep the current record's lists in step, and hot spots registered
 * per animation name are closed and reopened around every switch. Init must run first, because it
 * creates the stack that AnimatorBack uses.
 */
using CyriZo.Data;
using CyriZo.Player;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CustomTemplet
{
    public class CustomAvatar : BaseAvatar
    {

        //动画回溯
        protected AnimBackType m_CurrentABT;
        /// <summary>
        /// Records of the animations to return to, one pushed for each switch made with ToLast; the
        /// most recent is on top.
        /// </summary>
        protected Stack<RecordAnim> m_RecordAnims;
        /// <summary>
        /// Record of the animation now playing. It stays null until the first AnimatorPlay, and
        /// until then no timing or interaction recording happens.
        /// </summary>
        protected RecordAnim m_CurrentRecordAnim;
        /// <summary>
        /// Keyed by animation name. AnimatorPlay and AnimatorBack close the list for the outgoing
        /// name and open the list for the incoming one.
        /// </summary>
        protected Dictionary<string, List<Trigger_Base>> m_HotSpotDic = new Dictionary<string, List<Trigger_Base>>();  //动画会交互字典

        //自定义音频      
        private int m_CurrentAudioID = -1;
        /// <summary>
        /// Last id passed to PlaySnd. It is copied into the record only when
        /// ToggleRecordSound(true) arrives, and -1 means none.
        /// </summary>
        private int m_CurrentSoundID = -1;

        public override void Init(RuntimeAnimatorController animCtrl, string[] groundStrings, Dictionary<string, List<WordTag>> wordTags, GameObject linePrefab = null, GameObject textPrefab = null, string[] mirrorStrings = null, params UnityAction[] actions_TriggerAnim)
        {
            // Created here because AnimatorPlay and AnimatorBack push to and pop from it without a
            // null check.
            m_RecordAnims = new Stack<RecordAnim>();
            base.Init(animCtrl, groundStrings, wordTags, linePrefab, textPrefab, mirrorStrings, actions_TriggerAnim);
        }

        void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        protected virtual void OnUpdate(float delta)
        {
            // 动画回溯计时
            if (m_CurrentRecordAnim != null)
            {
                // Scaled by animator speed so the recorded time follows animation time: 0.2 s of
                // frame time at speed 0.5 adds 0.1 s.
                m_CurrentRecordAnim.Recording(delta * m_Animator.speed);
            }
        }

        /// <summary>
        /// 清除保存的动画状态数据
        /// </summary>
        public void ClearRecordedAnims()
        {
            if (m_RecordAnims != null)
            {
                m_RecordAnims.Clear();
            }
        }

        /// <summary>
        /// 动画播放
        /// </summary>
        /// <param name="animBackType"></param>
        /// <param name="trigger"></param>
        public void OnPlay(AnimBackType animBackType, string trigger, bool isIdle = false)
        {
            // A missing animator or an empty trigger is ignored silently.
            if (m_Animator && !string.IsNullOrEmpty(trigger))
            {
                AnimatorPlay(animBackType, trigger, isIdle);
            }
        }

        protected void AnimatorPlay(AnimBackType animBackType, string trigger, bool isIdle = false)
        {
            //之前的动画数据完成记录
            if (m_CurrentRecordAnim != null && animBackType == AnimBackType.ToLast)
            {
                // Happens only when the incoming animation returns with ToLast. The outgoing
                // record is closed against the length of the state on layer 0 before the switch,
                // so AnimatorBack can later return to that point.
                m_CurrentRecordAnim.EndRecord(m_Animator.GetCurrentAnimatorStateInfo(0).length);    //当前动画数据完成记录
                m_RecordAnims.Push(m_CurrentRecordAnim);                            //保存当前动画的数据
            }

            // A fresh record is made unless a ToLoop call replays the current trigger and isIdle
            // is false. In that case the old record is kept: StartRecord below sets its time back
            // to 0, but its recorded tags, effects, audio and images stay.
            if (animBackType != AnimBackType.ToLoop || trigger != m_CurrentTrigger || isIdle)
            {
                m_CurrentRecordAnim = new RecordAnim(animBackType, trigger);
            }

            // The hot spots for m_CurrentTrigger are closed before the base call and opened after
            // it, so the same lookup serves both the outgoing and the incoming animation.
            ToggleHotSpots(m_CurrentTrigger, false);            //关闭之前动画的互动

            base.AnimatorPlay(trigger);                                 // 播放当前动画
            // PlayNext reads this value when the animation finishes to decide between idle, going
            // back, stopping or looping.
            m_CurrentABT = animBackType;                                //记录播放动画的返回方式，下一次动画播放可能会使用
            ToggleHotSpots(m_CurrentTrigger, true);             //打开当前动画的互动（触发器等）

            // 动画回溯记录初始化信息
            m_CurrentRecordAnim.StartRecord(trigger);
        }

        /// <summary>
        /// 返回上一状态，并记录相关播放过的交互信息
        /// </summary>
        protected void AnimatorBack()
        {
            // An empty stack only logs an error, and no state changes.
            if (m_RecordAnims.Count <= 0)
            {
                Debug.LogError("No Animator State Saved!");
                return;
            }

            // The popped record becomes current and is not pushed back; it returns to the stack
            // only if a later ToLast switch pushes it.
            m_CurrentRecordAnim = m_RecordAnims.Pop();  //当前记录动画

            // m_CurrentTrigger still names the outgoing animation here, because it is reassigned
            // only after the replay below. This close and ClearArtResInfo therefore act on the
            // animation being left.
            ToggleHotSpots(m_CurrentTrigger, false);            //关闭之前动画的互动

            ClearWordTags();                                    //清除词条
            transform.parent.SendMessage("ClearArtResInfo", m_CurrentTrigger);     //清除URL，链接

            //返回上一状态动画
            m_Animator.speed = 1;
            // The normalized time was clamped to 0..1 by EndRecord: a record that ran 3 s of a 4 s
            // state resumes at 0.75. Speed is forced back to 1 first.
            m_Animator.Play(m_CurrentRecordAnim.m_AnimName, 0, m_CurrentRecordAnim.m_NormalizedTime);   //返回上一状态
            m_CurrentTrigger = m_CurrentRecordAnim.m_AnimName;
            m_CurrentABT = m_CurrentRecordAnim.m_AnimBackType;

            m_Events_PlayAnim.Invoke();

            // Passes the seconds already played to each hot spot's Open.
            ToggleHotSpots(m_CurrentTrigger, true, m_CurrentRecordAnim.m_AnimTime);     //打开本次动画的互动

            //动画交互
            m_CurrentTrigger = m_CurrentRecordAnim.m_AnimName;
            // Word tags that were showing are snapped back at once: their tweens are stopped and
            // their text and line are forced to full scale, with no animation.
            if (m_WordTags.ContainsKey(m_CurrentTrigger))
            {
                List<WordTag> wordTags = m_WordTags[m_CurrentTrigger];
                for (int i = 0; i < m_CurrentRecordAnim.m_WordTagIDs.Count; i++)
                {
                    int wordTagID = m_CurrentRecordAnim.m_WordTagIDs[i];
                    if (wordTagID >= 0 && wordTagID < wordTags.Count)
                    {
                        iTween.Stop(wordTags[wordTagID].GetTextTrans().gameObject);
                        iTween.Stop(wordTags[wordTagID].GetLineTrans().gameObject);
                        wordTags[wordTagID].GetTextTrans().localScale = Vector3.one;
                        wordTags[wordTagID].GetLineTrans().GetComponentInChildren<Others.ModelTagLine>().SetLineScale(1);
                    }
                }
            }
            //特效
            for (int i = 0; i < m_CurrentRecordAnim.m_EffectTimes.Count; i++)
            {
                // Each effect is sent as "id_time": effect 2 that had run 1.5 s becomes
                // "2_1.5000".
                transform.parent.SendMessage("OnPlayEff_Back", m_CurrentRecordAnim.m_EffectTimes[i].ToString());
            }
            //音频
            if (m_CurrentRecordAnim.m_AudioTime.index != -1)
            {
                // Audio and sound are replayed only when the record holds an index other than -1,
                // which happens only after a ToggleRecord*(true) call.
                transform.parent.SendMessage("OnPlayAudio_Back", m_CurrentRecordAnim.m_AudioTime.ToString());
            }
            if (m_CurrentRecordAnim.m_SoundTime.index != -1)
            {
                transform.parent.SendMessage("OnPlaySound_Back", m_CurrentRecordAnim.m_SoundTime.ToString());
            }
            //图片
            for (int i = 0; i < m_CurrentRecordAnim.m_UIImgTimes.Count; i++)
            {
                transform.parent.SendMessage("OnPlayUIImg_Back", m_CurrentRecordAnim.m_UIImgTimes[i].ToString());
            }


            // Recording carries on from the restored elapsed time rather than from zero.
            m_CurrentRecordAnim.StartRecord(m_CurrentTrigger, m_CurrentRecordAnim.m_AnimTime);
        }

        #region Interaction

        public void AddHotSpot(string animName, Trigger_Base hotSpot)
        {
            // The list for an animation is created on its first hot spot.
            if (!m_HotSpotDic.ContainsKey(animName))
            {
                m_HotSpotDic.Add(animName, new List<Trigger_Base>());
            }
            // A hot spot already added under this animation is rejected with an error, so it is
            // opened or closed only once per toggle.
            if (m_HotSpotDic[animName].Contains(hotSpot))
            {
                Debug.LogError(string.Format("Trigger ({0}) Have Added in The TriggerDic", hotSpot));
            }
            else
            {
                m_HotSpotDic[animName].Add(hotSpot);
            }
        }

        protected void ToggleHotSpots(string animName, bool able, float time = 0)
        {
            List<Trigger_Base> hotSpots = null;
            // Names with no registered hot spots do nothing; time is only used when opening.
            if (m_HotSpotDic.TryGetValue(animName, out hotSpots))
            {
                for (int i = 0; i < hotSpots.Count; i++)
                {
                    if (able)
                    {
                        hotSpots[i].Open(time);
                    }
                    else
                    {
                        hotSpots[i].Close();
                    }
                }
            }
        }
        #endregion

        #region Effect

        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="effID">特效ID</param>
        public void PlayEff(int effID)
        {
            transform.parent.SendMessage("OnPlayEff", effID);
            if (m_CurrentRecordAnim != null)
            {
                // An effect already in the record is not added again, so its timer keeps running
                // from the first play. New entries start at 0 s.
                if (m_CurrentRecordAnim.m_EffectTimes.FindIndex((RecordAnim.IDTimePair item) => { return item.index == effID; }) == -1)
                {
                    m_CurrentRecordAnim.m_EffectTimes.Add(new RecordAnim.IDTimePair(effID, 0));
                }
            }
        }
        /// <summary>
        /// 关闭特效
        /// </summary>
        /// <param name="effID">特效ID</param>
        public void StopEff(int effID)
        {
            transform.parent.SendMessage("OnStopEff", effID);
            if (m_CurrentRecordAnim != null)
            {
                // Removed so that a rollback does not restart an effect that had already been
                // stopped.
                int findIndex = m_CurrentRecordAnim.m_EffectTimes.FindIndex((RecordAnim.IDTimePair item) => { return item.index == effID; });
                if (findIndex != -1)
                {
                    m_CurrentRecordAnim.m_EffectTimes.RemoveAt(findIndex);
                }
            }
        }
        /// <summary>
        /// 清除特效
        /// </summary>
        public void ClearEff()
        {
            transform.parent.SendMessage("ClearEffects");
            if (m_CurrentRecordAnim != null)
            {
                // Empties the record's effect list so a rollback restarts no effects.
                m_CurrentRecordAnim.m_EffectTimes.Clear();
            }
        }

        #endregion

        #region Audio

        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="audioID">音频ID</param>
        public void PlayAudio(int audioID)
        {
            // Only stores the id. The record takes it when the audio player reports a fresh play
            // through ToggleRecordAudio(true).
            m_CurrentAudioID = audioID;
            transform.parent.SendMessage("OnPlayAudio", audioID);
        }

        /// <summary>
        /// 关闭音频
        /// </summary>
        public void StopAudio()
        {
            m_CurrentAudioID = -1;
            transform.parent.SendMessage("OnStopAudio");
            if (m_CurrentRecordAnim != null)
            {
                // Resetting the slot to -1 stops both its timing in Recording and its replay in
                // AnimatorBack.
                m_CurrentRecordAnim.m_AudioTime.index = -1;
                m_CurrentRecordAnim.m_AudioTime.time = 0;
            }
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="sndID">音效ID</param>
        public void PlaySnd(int sndID)
        {
            // Same pattern as PlayAudio; the record takes this id in ToggleRecordSound(true).
            m_CurrentSoundID = sndID;
            transform.parent.SendMessage("OnPlaySnd", sndID);
        }

        /// <summary>
        /// 关闭音效
        /// </summary>
        public void StopSnd()
        {
            m_CurrentSoundID = -1;
            transform.parent.SendMessage("OnStopSnd");
            if (m_CurrentRecordAnim != null)
            {
                // Resetting the slot to -1 stops both timing and replay of this sound.
                m_CurrentRecordAnim.m_SoundTime.index = -1;
                m_CurrentRecordAnim.m_SoundTime.time = 0;
            }
        }

        #endregion

        #region UIImg

        /// <summary>
        /// 播放UI图片
        /// </summary>
        /// <param name="linkID">图片ID</param>
        public void PlayUIImg(int linkID)
        {
            transform.parent.SendMessage("OnPlayUIImg", linkID);
            if (m_CurrentRecordAnim != null)
            {
                // Same rules as PlayEff: an image is added only once, starting at 0 s.
                if (m_CurrentRecordAnim.m_UIImgTimes.FindIndex((RecordAnim.IDTimePair item) => { return item.index == linkID; }) == -1)
                {
                    m_CurrentRecordAnim.m_UIImgTimes.Add(new RecordAnim.IDTimePair(linkID, 0));
                }
            }
        }

        /// <summary>
        /// 关闭UI图片
        /// </summary>
        /// <param name="id">图片ID</param>
        public void StopUIImg(int id)
        {
            transform.parent.SendMessage("OnStopUIImg", id);
            if (m_CurrentRecordAnim != null)
            {
                // Removed so that a rollback does not show an image that had already been closed.
                int findIndex = m_CurrentRecordAnim.m_UIImgTimes.FindIndex((RecordAnim.IDTimePair item) => { return item.index == id; });
                if (findIndex != -1)
                {
                    m_CurrentRecordAnim.m_UIImgTimes.RemoveAt(findIndex);
                }
            }
        }

        #endregion

        protected override void ShowWordTag(int wordID)
        {
            List<WordTag> wordTags = null;
            // Looked up under the current trigger. An unknown trigger or an id outside 0..Count-1
            // is ignored and nothing is recorded.
            if (m_WordTags.TryGetValue(m_CurrentTrigger, out wordTags))
            {
                if (wordID < wordTags.Count && wordID >= 0)
                {
                    ToggleWordTag(wordTags[wordID], 1);
                    if (m_CurrentRecordAnim != null)
                    {
                        // The id is recorded only once, so a second show does not create a
                        // duplicate that AnimatorBack would restore twice.
                        if (m_CurrentRecordAnim.m_WordTagIDs.FindIndex((int value) => { return value == wordID; }) == -1)
                        {
                            m_CurrentRecordAnim.m_WordTagIDs.Add(wordID);
                        }
                    }
                }
            }
        }

        protected override void HideWordTag(int wordID)
        {
            List<WordTag> wordTags = null;
            if (m_WordTags.TryGetValue(m_CurrentTrigger, out wordTags))
            {
                if (wordID < wordTags.Count && wordID >= 0)
                {
                    ToggleWordTag(wordTags[wordID], 0);
                    if (m_CurrentRecordAnim != null)
                    {
                        // Removed so that a rollback does not snap a hidden tag back to full
                        // scale.
                        int findIndex = m_CurrentRecordAnim.m_WordTagIDs.FindIndex((int value) => { return value == wordID; });
                        if (findIndex != -1)
                        {
                            m_CurrentRecordAnim.m_WordTagIDs.RemoveAt(findIndex);
                        }
                    }
                }
            }
        }

        public override void PlayNext()
        {
            // ToIdle asks the parent to go back to idle. ToLast pops the stack. ToStop does
            // nothing. ToLoop replays the current trigger, which keeps the existing record because
            // of the check in AnimatorPlay.
            switch (m_CurrentABT)
            {
                case AnimBackType.ToIdle:
                    transform.parent.SendMessage("BackToIdle_Custom");
                    break;
                case AnimBackType.ToLast:
                    AnimatorBack();
                    break;
                case AnimBackType.ToStop:
                    break;
                case AnimBackType.ToLoop:
                    AnimatorPlay(m_CurrentABT, m_CurrentTrigger);
                    break;
                default:
                    break;
            }
        }

        public void ToggleRecordAudio(bool able)
        {
            // With true, the record's audio slot takes m_CurrentAudioID with time reset to 0; with
            // no record, nothing happens. False only clears the stored id, so the next fresh play
            // records -1 unless PlayAudio runs again.
            if (m_CurrentRecordAnim != null && able)
            {
                m_CurrentRecordAnim.m_AudioTime.index = m_CurrentAudioID;
                m_CurrentRecordAnim.m_AudioTime.time = 0;
            }
            else if (!able)
            {
                m_CurrentAudioID = -1;
            }
        }

        public void ToggleRecordSound(bool able)
        {
            // With true, the record's sound slot takes m_CurrentSoundID with time 0. False clears
            // the stored id and leaves the record as it is.
            if (m_CurrentRecordAnim != null && able)
            {
                m_CurrentRecordAnim.m_SoundTime.index = m_CurrentSoundID;
                m_CurrentRecordAnim.m_SoundTime.time = 0;
            }
            else if (!able)
            {
                m_CurrentSoundID = -1;
            }
        }

        #region Basic Animation Info

        /// <summary>
        /// 动画信息记录
        /// </summary>
        protected class RecordAnim
        {
            /// <summary>
            /// Time is added only between StartRecord and EndRecord.
            /// </summary>
            private bool m_IsRecording;

            /// <summary>
            /// Every argument is optional: a default record returns with ToStop, has no name and
            /// empty lists, and holds -1 in both its audio and sound slots.
            /// </summary>
            public RecordAnim(AnimBackType animBackType = AnimBackType.ToStop, string animName = "",
                              float animTime = 0f, List<int> wodTagIDs = null, List<IDTimePair> effectTimes = null,
                              IDTimePair audioTime = null, IDTimePair soundTime = null, List<IDTimePair> uiimgTimes = null)
            {
                m_AnimBackType = animBackType;

                m_AnimName = animName;
                m_AnimTime = animTime;
                // Stays 0 until EndRecord computes it.
                m_NormalizedTime = 0;

                m_IsRecording = false;


                // Null lists are replaced with empty ones, so callers can add to them without a
                // check.
                m_WordTagIDs = wodTagIDs ?? new List<int>();
                m_EffectTimes = effectTimes ?? new List<IDTimePair>();

                // Index -1 means no audio/sound until ToggleRecord sets the played id.
                m_AudioTime = audioTime ?? new IDTimePair(-1, 0);
                m_SoundTime = soundTime ?? new IDTimePair(-1, 0);
                m_UIImgTimes = uiimgTimes ?? new List<IDTimePair>();
            }

            #region Recorded Info

            public AnimBackType m_AnimBackType { get; private set; }                //动画返回方式

            public string m_AnimName { get; private set; }                          //动画名
            /// <summary>
            /// Used by AnimatorBack as the resume point, in the 0..1 range that Animator.Play
            /// expects.
            /// </summary>
            public float m_NormalizedTime { get; private set; }                     //已播放动画时间的归一化值
            public float m_AnimTime { get; private set; }                           //已播放动画时间



            public List<int> m_WordTagIDs { get; private set; }                     //已播放词条ID
            public List<IDTimePair> m_EffectTimes { get; private set; }             //已播放特效信息数组

            public IDTimePair m_AudioTime { get; private set; }                     //已播放的语音讲解信息    
            public IDTimePair m_SoundTime { get; private set; }                     //已播放的音效信息
            public List<IDTimePair> m_UIImgTimes { get; private set; }              //已播放的UI图片信息数组

            #endregion


            /// <summary>
            /// Sets the name and start time only; the recorded tag, effect, audio and image entries
            /// are kept.
            /// </summary>
            public void StartRecord(string animName, float startRecordTime = 0f)
            {
                m_AnimName = animName;
                m_AnimTime = startRecordTime;

                m_IsRecording = true;
            }

            /// <summary>
            /// Adds the delta to the animation time, to every effect and UI image entry, and to the
            /// audio and sound slots only while their index is not -1.
            /// </summary>
            public void Recording(float deltaTime)
            {
                if (m_IsRecording)
                {
                    m_AnimTime += deltaTime;        //动画计时

                    //信息计时
                    for (int i = 0; i < m_EffectTimes.Count; i++)
                    {
                        m_EffectTimes[i].time += deltaTime;
                    }
                    if (m_AudioTime.index != -1)
                    {
                        m_AudioTime.time += deltaTime;
                    }
                    if (m_SoundTime.index != -1)
                    {
                        m_SoundTime.time += deltaTime;
                    }
                    for (int i = 0; i < m_UIImgTimes.Count; i++)
                    {
                        m_UIImgTimes[i].time += deltaTime;
                    }
                }
            }

            public void EndRecord(float animTime)
            {
                m_IsRecording = false;
                // The elapsed time is divided by the state length and clamped: 6 s against a 4 s
                // state gives 1.5, which is clamped to 1.
                m_NormalizedTime = m_AnimTime / animTime;
                m_NormalizedTime = Mathf.Clamp(m_NormalizedTime, 0f, 1f);
            }

            /// <summary>
            /// A class rather than a struct, so that list entries and the audio and sound slots can
            /// have their time changed in place, as Recording does.
            /// </summary>
            public class IDTimePair
            {
                public int index;
                public float time;

                public IDTimePair() { }

                public IDTimePair(int index, float time)
                {
                    this.index = index;
                    this.time = time;
                }

                public override string ToString()
                {
                    // Formatted as "id_time" with four decimals and a dot, which is the string passed
                    // to the *_Back handlers.
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1:f4}", index, time);
                }
                /// <summary>
                /// Formats the time with the given format under the current culture, unlike the
                /// parameterless overload.
                /// </summary>
                public string ToString(string format)
                {
                    return string.Format("{0}_{1}", index, time.ToString(format));
                }
            }
        }
        #endregion

    }
}
