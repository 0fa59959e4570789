/*
 * MonoBehaviour that hosts a loaded model and routes playback to its avatar and to its effect,
 * audio, sound, UI-image and BGM players. ResourcesManager calls InitModel first and then
 * InitEffect, which waits for the avatar. The per-clip Init methods supply data keyed by animation
 * name. Event handlers such as OnPlayEff pass the current trigger name to the players. LateUpdate
 * polls isAudioOver and isActionOver: outside the main menu it waits for both before showing the
 * play control, while in the main menu it clears either flag at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyriZo.Data;
using UnityEngine.Events;

namespace CyriZo.Player
{
    public class BaseActor : MonoBehaviour
    {
        public GameObject m_WordLinePrefab;
        public GameObject m_WordTextPrefab;

        protected BaseAvatar m_Avatar;
        [SerializeField]
        protected BaseEffectPlayer m_EffectPlayer;
        [SerializeField]
        protected BaseAudioPlayer m_AudioPlayer;
        [SerializeField]
        protected BaseAudioPlayer m_SoundPlayer;
        [SerializeField]
        protected BaseImagePlayer m_UIImgPlayer;
        [SerializeField]
        protected AudioSource m_BgmSource;

        /// <summary>
        /// Set by OnBackToIdle when an action clip ends and cleared by LateUpdate.
        /// </summary>
        private bool isActionOver;
        public bool isAudioOver;
        public bool isMainMenu = true;


        private void LateUpdate()
        {
            if (isMainMenu)
            {
                // Nothing waits on these flags in the main menu, so whichever is set is dropped.
                // Otherwise a stale flag could complete a pair after leaving the menu.
                if (isAudioOver || isActionOver)
                {
                    isActionOver = false;
                    isAudioOver = false;
                }
            }
            else
            {
                if (isAudioOver && isActionOver)
                {
                    // This scene lookup runs only once both flags are set, and then both are reset
                    // for the next action.
                    FindObjectOfType<KnowledgeButtonControl>().WhenActionEndShowPlayControl();
                    isActionOver = false;
                    isAudioOver = false;
                }
            }
        }

        public void ToggleModelGround(bool able) { m_Avatar.ToggleGround(able); }

        public string m_CurrentAnimName
        {
            get
            {
                // Returns empty before InitModel has attached the avatar, so player calls then
                // receive an empty key.
                if (m_Avatar == null) return string.Empty;
                return m_Avatar.m_CurrentTrigger;
            }
        }

        public string m_IdleAnimName
        {
            // Backed by a static on BaseAvatar, so setting it changes the idle trigger for every
            // avatar.
            get { return BaseAvatar.m_IdleTriggerName; }
            set { BaseAvatar.m_IdleTriggerName = value; }
        }


        public virtual IEnumerator InitModel<T>(GameObject modelPrefab, RuntimeAnimatorController animCtrl, string[] groundDataStrings, Dictionary<string, List<WordTag>> wordTags, string[] mirrorDataStrings, params UnityEngine.Events.UnityAction[] actions) where T : BaseAvatar
        {
            // The model is spawned at x 10000 and left for one frame, and only then is it parented
            // and reset to the actor's local origin.
            GameObject modelObj = (GameObject)Instantiate(modelPrefab, new Vector3(10000, 0, 0), Quaternion.identity);
            yield return modelObj;
            modelObj.name = modelPrefab.name;
            modelObj.transform.SetParent(transform);
            modelObj.transform.localScale = Vector3.one;
            modelObj.transform.localPosition = Vector3.zero;
            modelObj.transform.localRotation = Quaternion.identity;

            // InitEffect polls m_Avatar, so it continues only after this assignment.
            m_Avatar = modelObj.AddComponent<T>();
            m_Avatar.Init(animCtrl, groundDataStrings, wordTags, m_WordLinePrefab, m_WordTextPrefab, mirrorDataStrings, actions);
        }

        public virtual IEnumerator InitEffect(BaseEffData[] effDatas)
        {
            while (!m_Avatar) yield return null; //等待模型加载
            // Effects are created under this actor's transform.
            yield return StartCoroutine(m_EffectPlayer.InitEffs(effDatas, this.transform));
        }

        public virtual void InitEffectDatas(string key, List<EffectData> effdatas)
        {
            m_EffectPlayer.InitEffDatas(key, effdatas);
        }

        public virtual void InitAudios(string key, List<AudioClipData> audioDatas)
        {
            m_AudioPlayer.InitAudios(key, audioDatas);
        }

        public virtual void InitSounds(string key, List<AudioClipData> soundDatas)
        {
            m_SoundPlayer.InitAudios(key, soundDatas);
        }

        public virtual void InitUIImages(string key, List<UIImageData> uiImageDatas)
        {
            m_UIImgPlayer.InitUIImageDatas(key, uiImageDatas);
        }

        public virtual void InitBGM(AudioClip bgm)
        {
            m_BgmSource.clip = bgm;
            m_BgmSource.Play();
        }

        public virtual void PlayAnimation(params string[] triggers) { PlayAnimation(false, triggers); }

        public virtual void PlayAnimation(bool isLoop, params string[] triggers)
        {
            // Every player is reset before the avatar starts the new triggers, so effects and
            // audio from the previous clip do not carry over.
            ClearState();
            m_Avatar.OnPlay(isLoop, triggers);
        }

        public void RePlayAnimation()
        {
            m_Avatar.RePlayAnim();
        }
        /// <summary>
        /// The action's clip event: marks the action over and goes back to idle.
        /// </summary>
        public void OnBackToIdle()
        {
            isActionOver = true;
            BackToIdle(false);
        }

        public void BackToIdle(bool isAnimLoop = false)
        {
            Debug.Log("Idle Anim Name: " + m_IdleAnimName);
            ClearState();
            // Idle plays through the same OnPlay path using the shared idle trigger, with looping
            // off by default.
            m_Avatar.OnPlay(isAnimLoop, m_IdleAnimName);
        }

        public virtual void ClearState()
        {
            m_EffectPlayer.Reset();
            m_AudioPlayer.Reset();
            m_SoundPlayer.Reset();
            m_UIImgPlayer.Reset();
        }

        public void ReigsterAnimPlayAction(params UnityAction[] animPlayActions)
        {
            m_Avatar.RegisterPlayAnimEvent(animPlayActions);
        }

        public bool ToggleAudio()
        {
            return m_AudioPlayer.ToggleMute();
        }

        public bool ToggleBGM()
        {
            // Returns the new mute state, so true means the BGM is now muted.
            m_BgmSource.mute = !m_BgmSource.mute;
            return m_BgmSource.mute;
        }

        public bool ToggleSound()
        {
            return m_SoundPlayer.ToggleMute();
        }

        public void OnPlayEff(int effID)
        {
            // Passes the current trigger name with the ID to the effect player, which was filled
            // per clip name through InitEffectDatas.
            m_EffectPlayer.Play(m_CurrentAnimName, effID);
        }

        public void OnStopEff(int effID)
        {
            m_EffectPlayer.Stop(m_CurrentAnimName, effID);
        }

        public void ClearEffects()
        {
            m_EffectPlayer.Reset();
        }

        public void OnPlayAudio(int audioID)
        {
            m_AudioPlayer.Play(m_CurrentAnimName, audioID);
        }

        public void OnStopAudio()
        {
            // Takes no ID and stops the audio player as a whole.
            m_AudioPlayer.Stop();
        }

        public void OnPlaySnd(int sndID)
        {
            m_SoundPlayer.Play(m_CurrentAnimName, sndID);
        }

        public void OnStopSnd()
        {
            m_SoundPlayer.Stop();
        }

        public void OnPlayUIImg(int imageID)
        {
            m_UIImgPlayer.Play(m_CurrentAnimName, imageID);
        }

        public void OnStopUIImg(int imageID)
        {
            m_UIImgPlayer.Stop(m_CurrentAnimName, imageID);
        }

        public void ClearUIImgs()
        {
            m_UIImgPlayer.Reset();
        }
    }
}
