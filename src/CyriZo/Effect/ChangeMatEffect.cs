/*
 * Swaps the renderer's shared material for m_TargetMat while playing, and puts back the material
 * it had at Init when stopped.
 */
using UnityEngine;

namespace CyriZo.Effect
{
    /// <summary>
    /// 材质球交换特效：播放时换上目标材质，停止时换回原材质
    /// </summary>
    public class ChangeMatEffect : BaseEffect
    {
        public Material m_TargetMat;

        Renderer m_Renderer;
        Material m_OriginalMat;

        public override void Init()
        {
            base.Init();
            m_Renderer = GetComponent<Renderer>();
            // Captured before the first StopEff, so stopping restores this material; calling Init
            // again after a play would capture m_TargetMat instead.
            m_OriginalMat = m_Renderer.sharedMaterial;
            StopEff();
        }

        public override void PlayEff()
        {
            base.PlayEff();
            m_Renderer.sharedMaterial = m_TargetMat;
        }

        public override void StopEff()
        {
            m_Renderer.sharedMaterial = m_OriginalMat;
            base.StopEff();
        }
    }
}
