/*
 * Adds rollback and per-animation reset to the base effect player. Play_Back finds an effect name
 * in m_EffDataNames by animation key and index and starts that effect at the given time; an
 * unknown key or an out-of-range index only logs an error. Reset(animName) stops every effect
 * listed for that animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyriZo.Player;
using CyriZo.Data;

namespace CustomTemplet
{
    public class CustomEffectPlayer : BaseEffectPlayer
    {
        public void Play_Back(string key, int index, float time)
        {
            List<string> datas = null;
            if (m_EffDataNames.TryGetValue(key, out datas))
            {
                if (index >= 0 && index < datas.Count)
                {
                    OnPlayBack(datas[index], time);
                }
                else
                {
                    Debug.LogError(string.Format("播放特效ID越界： 动画名{0};    id: {1}", key, index));
                }
            }
            else
            {
                Debug.LogError("动画未使用或者动画不存在：　" + key);
            }
        }

        private void OnPlayBack(string name, float time)
        {
            // The time is passed straight to the effect's PlayEff.
            m_Effects[name].PlayEff(time);
        }

        public void Reset(string animName)
        {
            // Unlike Play_Back, this reads the animation's list without first checking the key.
            var datas = m_EffDataNames[animName];
            for (int i = 0; i < datas.Count; i++)
            {
                Debug.Log("Reset Stop Effect: " + datas[i]);
                m_Effects[datas[i]].StopEff();
            }
        }
    }
}
