/*
 * Collects every ParticleSystem on this object and its children at Init, then starts or stops them
 * all together alongside BaseEffect's show and hide.
 */
using UnityEngine;

namespace CyriZo.Effect
{
    /// <summary>
    /// 粒子特效：播放、停止实例化出来的预设物上的所有粒子
    /// </summary>
    public class ParticleEffect : BaseEffect
    {
        ParticleSystem[] m_Particles;

        public override void Init()
        {
            base.Init();
            m_Particles = GetComponentsInChildren<ParticleSystem>();
            StopEff();
        }

        public override void PlayEff()
        {
            base.PlayEff();
            TogglePlay(true);
        }

        public override void StopEff()
        {
            // Stop with no arguments only halts emission, so particles already emitted fade out on
            // their own unless the object is then hidden.
            TogglePlay(false);
            base.StopEff();
        }

        private void TogglePlay(bool able)
        {
            for (int i = 0; i < m_Particles.Length; i++)
            {
                if (able)
                {
                    m_Particles[i].Play();
                }
                else
                {
                    m_Particles[i].Stop();
                }
            }
        }
    }
}
