/*
 * Animates the material color over time. PlayEff sets the elapsed time and the playing flag.
 * OnUpdate adds each frame's delta while playing. ApplyColor turns the elapsed time into a
 * curve-weighted blend between the two colors. StopEff clears the flag and restores m_Color0.
 */
using UnityEngine;

namespace CyriZo.Effect
{
    /// <summary>
    /// 颜色差特效：在 m_Duration 内按曲线 m_AC 把材质颜色从 m_Color0 变到 m_Color1，
    /// 按 m_LoopStyle 播放一次、循环或往返；停止时回到 m_Color0
    /// </summary>
    public class ColorSwiperEffect : BaseEffect
    {
        public Color m_Color0;
        public Color m_Color1;
        public AnimationCurve m_AC;
        public UITweener.Style m_LoopStyle;
        public float m_Duration;

        Material m_Material;
        float m_Time;
        bool m_IsPlaying;

        public override void Init()
        {
            base.Init();
            // Renderer.material gives this renderer its own copy of the material, so the color
            // change does not reach other objects that share the original.
            m_Material = GetComponent<Renderer>().material;
            StopEff();
        }

        public override void PlayEff()
        {
            base.PlayEff();
            StartSwipe(0);
        }

        public override void PlayEff(float startTime)
        {
            base.PlayEff();
            StartSwipe(startTime);
        }

        public override void StopEff()
        {
            m_IsPlaying = false;
            m_Material.color = m_Color0;
            base.StopEff();
        }

        protected override void OnUpdate(float delta)
        {
            base.OnUpdate(delta);
            if (m_IsPlaying)
            {
                m_Time += delta;
                ApplyColor();
            }
        }

        private void StartSwipe(float startTime)
        {
            m_Time = startTime;
            m_IsPlaying = true;
            ApplyColor();
        }

        private void ApplyColor()
        {
            // With m_Duration 2 and m_Time 3, progress is 1.5. Loop wraps it to 0.5, PingPong
            // folds it back to 0.5, and other styles clamp it to 1, which holds m_Color1 while
            // updates keep running.
            float progress = m_Time / m_Duration;
            switch (m_LoopStyle)
            {
                case UITweener.Style.Loop:
                    progress = Mathf.Repeat(progress, 1);
                    break;
                case UITweener.Style.PingPong:
                    progress = Mathf.PingPong(progress, 1);
                    break;
                default:
                    progress = Mathf.Clamp01(progress);
                    break;
            }
            m_Material.color = Color.Lerp(m_Color0, m_Color1, m_AC.Evaluate(progress));
        }
    }
}
