/*
 * Plays the first clip of the object's Animator controller from a given second at speed 1, and
 * stops by jumping back to that clip's start and freezing it at speed 0, so a stopped object rests
 * on the clip's first pose.
 */
using UnityEngine;

namespace CyriZo.Effect
{
    /// <summary>
    /// 动画特效：播放物体上动画控制器的默认动画，停止时回到开头
    /// </summary>
    public class AnimEffect : BaseEffect
    {
        Animator m_Animator;

        public override void Init()
        {
            base.Init();
            m_Animator = GetComponent<Animator>();
            StopEff();
        }

        public override void PlayEff()
        {
            base.PlayEff();
            PlayAnim(0, 1);
        }

        public override void PlayEff(float startTime)
        {
            base.PlayEff();
            PlayAnim(startTime, 1);
        }

        public override void StopEff()
        {
            PlayAnim(0, 0);
            base.StopEff();
        }

        private void PlayAnim(float time, float speed)
        {
            AnimationClip clip = m_Animator.runtimeAnimatorController.animationClips[0];
            // Animator.Play takes normalized time, so seconds are divided by the clip length:
            // startTime 1.5 on a 3-second clip gives 0.5.
            m_Animator.Play(clip.name, 0, time / clip.length);
            m_Animator.speed = speed;
        }
    }
}
