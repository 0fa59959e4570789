/*
 * Switches a custom actor between animations and keeps its attached media in step with them.
 * Switching first silences and resets the audio, sound, image and effect players, then hands the
 * trigger to the avatar. The OnPlay..._Back methods take an "id_delay" string, parse it and
 * forward it to the matching player under the inherited current animation name. Every member
 * reaches the base-class players and avatar through casts to their Custom types, so a base object
 * of another type throws InvalidCastException. The idle animation is kept in two settable
 * properties that BackToIdle_Custom replays.
 */
using CyriZo.Player;
using System.Globalization;

namespace CustomTemplet
{
    public class CustomActor : BaseActor
    {
        public AnimBackType m_IdleAnimBackType { get; set; }

        public string m_IdleAnimName { get; set; }

        public void PlayAnimation(AnimBackType animBackType, string trigger, bool isIdle = false)
        {
            // Stops both audio players, then resets the image and effect state kept under the
            // animation that is ending, before anything is cleared for the new one.
            m_AudioPlayer.Stop();
            m_SoundPlayer.Stop();
            ((CustomUIImgPlayer)m_UIImgPlayer).Reset(m_CurrentAnimName);
            ((CustomEffectPlayer)m_EffectPlayer).Reset(m_CurrentAnimName);
            // Resets all four players under the incoming trigger's name as well, so leftover state
            // for that name is cleared before the avatar starts it.
            ClearArtResInfo(trigger);
            ((CustomAvatar)m_Avatar).OnPlay(animBackType, trigger, isIdle);
        }

        protected void ClearArtResInfo(string animName)
        {
            ((CustomAudioPlayer)m_AudioPlayer).Reset(animName);
            ((CustomAudioPlayer)m_SoundPlayer).Reset(animName);
            ((CustomUIImgPlayer)m_UIImgPlayer).Reset(animName);
            ((CustomEffectPlayer)m_EffectPlayer).Reset(animName);
        }

        /// <summary>
        /// Clears the avatar's recorded animations first, then replays the stored idle animation
        /// with isIdle set, so both idle properties must be set before this is called.
        /// </summary>
        public void BackToIdle_Custom()
        {
            ((CustomAvatar)m_Avatar).ClearRecordedAnims();
            PlayAnimation(m_IdleAnimBackType, m_IdleAnimName, true);
        }

        /// <summary>
        /// idTime has the form "id_delay", for example "3_0.5" gives id 3 and delay 0.5 in any
        /// culture. Parts after the second are ignored. A missing '_' or a non-number throws.
        /// </summary>
        public void OnPlayEff_Back(string idTime)
        {
            string[] idTimes = idTime.Split('_');
            int id = int.Parse(idTimes[0]);
            float delayTime = float.Parse(idTimes[1], CultureInfo.InvariantCulture);
            ((CustomEffectPlayer)m_EffectPlayer).Play_Back(m_CurrentAnimName, id, delayTime);
        }

        /// <summary>
        /// Same parsing as OnPlayEff_Back, but the id and delay go to the audio player.
        /// </summary>
        public void OnPlayAudio_Back(string idTime)
        {
            string[] idTimes = idTime.Split('_');
            int id = int.Parse(idTimes[0]);
            float delayTime = float.Parse(idTimes[1], CultureInfo.InvariantCulture);
            ((CustomAudioPlayer)m_AudioPlayer).Play_Back(m_CurrentAnimName, id, delayTime);
        }

        /// <summary>
        /// Routes to the sound player, which is also cast to CustomAudioPlayer.
        /// </summary>
        public void OnPlaySound_Back(string idTime)
        {
            string[] idTimes = idTime.Split('_');
            int id = int.Parse(idTimes[0]);
            float delayTime = float.Parse(idTimes[1], CultureInfo.InvariantCulture);
            ((CustomAudioPlayer)m_SoundPlayer).Play_Back(m_CurrentAnimName, id, delayTime);
        }

        public void OnPlayUIImg_Back(string idTime)
        {
            string[] idTimes = idTime.Split('_');
            int id = int.Parse(idTimes[0]);
            float delayTime = float.Parse(idTimes[1], CultureInfo.InvariantCulture);
            ((CustomUIImgPlayer)m_UIImgPlayer).Play_Back(m_CurrentAnimName, id, delayTime);
        }

        public void AddHotSpot(string animName, Trigger_Base hotSpot)
        {
            ((CustomAvatar)m_Avatar).AddHotSpot(animName, hotSpot);
        }

        /// <summary>
        /// Logs the new state, then forwards it to the avatar; the sound variant below forwards
        /// without logging.
        /// </summary>
        private void ToggleRecordAudio(bool able)
        {
            UnityEngine.Debug.Log("Enable Record: " + able);
            ((CustomAvatar)m_Avatar).ToggleRecordAudio(able);
        }

        private void ToggleRecordSound(bool able)
        {
            ((CustomAvatar)m_Avatar).ToggleRecordSound(able);
        }

        public void PlayInterAudio(UnityEngine.AudioClip clip)
        {
            ((CustomAudioPlayer)m_AudioPlayer).PlayInterClip(clip);
        }

        public void PlayInterSound(UnityEngine.AudioClip clip)
        {
            ((CustomAudioPlayer)m_SoundPlayer).PlayInterClip(clip);
        }

        public void PlayInterImage(UnityEngine.Sprite sprite)
        {
            ((CustomUIImgPlayer)m_UIImgPlayer).PlayInterImage(sprite);
        }
    }
}
