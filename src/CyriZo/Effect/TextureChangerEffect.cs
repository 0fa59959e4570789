/*
 * Cross-fades a material through a sequence of textures by driving a shader progress value. Init
 * takes the renderer's material and checks that the shader exposes the progress property and both
 * texture properties. It then calls StopEff to show the default texture, and every play and stop
 * call does nothing if that check failed. Both PlayEff overloads stop first, then start a
 * coroutine that loads each consecutive pair of textures into the two slots. For each pair it
 * waits for OnChange to ramp m_Progress up to m_MaxProgress and reset it to 0. Coroutines are
 * started and stopped by name, so StopEff can halt all three.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyriZo.Effect
{
    public class TextureChangerEffect : BaseEffect
    {
        /// <summary>
        /// Shader property names; DefineShader requires all three to exist on the material.
        /// </summary>
        string m_ProgressName = "_Progress";
        string m_Texture0Name = "_MainTex";
        string m_Texture1Name = "_Tex";
        public int m_DefultTexIndex;

        public float m_Duration;
        /// <summary>
        /// Progress value at which one pair's blend counts as done; together with m_Duration it
        /// also sets the time each pair takes.
        /// </summary>
        public float m_MaxProgress;
        public Texture[] m_Textures;

        public bool m_IsLoop;

        Material m_Material;
        float m_TimePreFrame;
        float m_Progress;
        bool m_IsShaderSupport;

        public override string m_ChineseName
        {
            get
            {
                return "贴图切换特效";
            }
        }

        protected override void OnUpdate(float delta)
        {
            base.OnUpdate(delta);
        }
        public override void Init()
        {
            base.Init();
            // Renderer.material gives this renderer its own material instance, so texture and
            // progress changes do not affect other objects that share the asset.
            m_Material = gameObject.GetComponent<Renderer>().material;
            // Must run before the StopEff call below, which returns early unless this flag is set.
            m_IsShaderSupport = DefineShader();
            Debug.Log(m_Material);
            // A rate in progress units per second, so m_Progress reaches m_MaxProgress after
            // m_Duration * m_MaxProgress seconds, e.g. 2 seconds per pair with duration 2 and max
            // 1.
            m_TimePreFrame = 1.0f / m_Duration;
            m_Progress = 0;
            StopEff();
        }

        bool DefineShader()
        {
            if (!m_Material.HasProperty(m_ProgressName) || !m_Material.HasProperty(m_Texture0Name) || !m_Material.HasProperty(m_Texture1Name))
            {
                Debug.LogError("Wrong Shader Selected: ____________________" + m_Material.shader.name);
                return false;
            }
            return true;
        }

        public override void PlayEff()
        {
            if (!m_IsShaderSupport)
            {
                return;
            }
            StopEff();
            base.PlayEff();
            StartCoroutine("SetTexture");
        }

        IEnumerator SetTexture()
        {
            // Stops one short of the end because each step blends texture i into i + 1; with fewer
            // than two textures no step runs.
            for (int i = 0; i < m_Textures.Length - 1; i++)
            {
                m_Material.mainTexture = m_Textures[i];
                m_Material.SetTexture(m_Texture0Name, m_Textures[i]);
                m_Material.SetTexture(m_Texture1Name, m_Textures[i + 1]);
                // Yielding the started coroutine suspends this loop until that pair's blend has
                // finished.
                yield return StartCoroutine("OnChange");
            }
            if (m_IsLoop && m_Textures.Length > 1)
            {
                // Looping restarts from the first pair; the last texture is not blended back into
                // the first. With no pair there is nothing to loop.
                StartCoroutine("SetTexture");
            }
        }

        IEnumerator OnChange()
        {
            // Starts from whatever m_Progress already holds, which lets PlayEff(startTime) resume
            // a pair part way through.
            while (m_Progress < m_MaxProgress)
            {
                m_Progress += Time.deltaTime * m_TimePreFrame;
                // Clamping puts the last frame exactly at m_MaxProgress, so the loop ends and the
                // shader never receives an overshoot.
                m_Progress = Mathf.Clamp(m_Progress, 0, m_MaxProgress);
                m_Material.SetFloat(m_ProgressName, m_Progress);
                yield return 1;
            }
            m_Progress = 0;
        }

        public override void StopEff()
        {
            if (!m_IsShaderSupport)
            {
                return;
            }
            Debug.Log("StopTexTureChangeEff");
            StopCoroutine("SetTexture");
            // Stops whichever of the two sequences is running; the nested OnChange has to be
            // stopped separately.
            StopCoroutine("SetTexture_Index");
            StopCoroutine("OnChange");
            Debug.Log(m_Material);
            // m_DefultTexIndex must be a valid index into m_Textures.
            m_Material.mainTexture = m_Textures[m_DefultTexIndex];
            m_Progress = 0;
            m_Material.SetFloat(m_ProgressName, m_Progress);
            base.StopEff();
        }

        public override void PlayEff(float startTime)
        {
            if (!m_IsShaderSupport)
            {
                return;
            }
            StopEff();
            base.PlayEff();
            // Splits the start time into a pair index and the progress made in that pair. With
            // m_Duration 2 and m_MaxProgress 1, startTime 5 gives startIndex 2 and m_Progress 0.5.
            float eachTextureTime = m_Duration * m_MaxProgress;
            int startIndex = (int)(startTime / eachTextureTime);
            m_Progress = (startTime - startIndex * eachTextureTime) / m_Duration;
            StartCoroutine("SetTexture_Index", startIndex);
        }

        IEnumerator SetTexture_Index(int startIndex)
        {
            // Works like SetTexture but begins at startIndex; a start time beyond the last pair
            // skips the loop entirely.
            for (int i = startIndex; i < m_Textures.Length - 1; i++)
            {
                m_Material.mainTexture = m_Textures[i];
                m_Material.SetTexture(m_Texture0Name, m_Textures[i]);
                m_Material.SetTexture(m_Texture1Name, m_Textures[i + 1]);
                yield return StartCoroutine("OnChange");
            }
            // Looping restarts from the first pair, not from startIndex.
            if (m_IsLoop)
            {
                StartCoroutine("SetTexture");
            }
        }
    }

}
