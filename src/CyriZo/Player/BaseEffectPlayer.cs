/*
 * Keeps effects by name and plays or stops them by animation key and index. InitEffs builds each
 * effect from its data against the actor transform and stores it under the data's name.
 * InitEffDatas maps each key to the ordered resource names of its effect list. Play and Stop turn
 * a key and index into such a name and look it up among the built effects, so every resName must
 * match a name InitEffs created. Reset stops all of them.
 */
using CyriZo.Data;
using CyriZo.Effect;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyriZo.Player
{
    public class BaseEffectPlayer : MonoBehaviour
    {
        /// <summary>
        /// Key:动画名-》List
        /// : Item:特效名
        /// m_Effects:特效名 -》 特效
        /// </summary>
        protected Dictionary<string, BaseEffect> m_Effects;
        /// <summary>
        /// Returns the same dictionary, not a copy, and it is null before InitEffs.
        /// </summary>
        public Dictionary<string, BaseEffect> effects { get { return m_Effects; } }
        public BaseEffect this[string name]
        {
            get {
                // Unknown names give null instead of throwing.
                if (m_Effects.ContainsKey(name))
                {
                    return m_Effects[name];
                }
                else
                { return null; }
            }
        }

        protected Dictionary<string, List<string>> m_EffDataNames;

        //----------------------------------------- 初始化部分
        private void Awake()
        {
            m_EffDataNames = new Dictionary<string, List<string>>();
        }
        /// <summary>
        /// Yields one frame per effect. A duplicate name throws from Dictionary.Add, and null data
        /// leaves m_Effects null, which OnPlay then dereferences.
        /// </summary>
        public IEnumerator InitEffs(BaseEffData[] effDatas, Transform actorTrans)
        {
            if (effDatas == null)
            {
                // Null data just waits one frame and builds nothing.
                yield return null;
            }
            else
            {
                m_Effects = new Dictionary<string, BaseEffect>();
                for (int i = 0; i < effDatas.Length; i++)
                {
                    m_Effects.Add(effDatas[i].name, effDatas[i].Init(actorTrans));
                    // Yielding the stored effect only makes the coroutine wait one frame before
                    // the next one.
                    yield return m_Effects[effDatas[i].name];
                }
            }
        }
        public void InitEffDatas(string key, List<EffectData> effDatas)
        {
            // A key is accepted once; a second call logs and keeps the first names. The names go
            // into a new list, so later edits to effDatas do not reach it.
            if (m_EffDataNames.ContainsKey(key))
            {
                Debug.LogError("动画" + key + "的特效数据已存在！");
                return;
            }
            List<string> names = new List<string>();
            for (int i = 0; i < effDatas.Count; i++)
            {
                names.Add(effDatas[i].resName);
            }
            m_EffDataNames.Add(key, names);
        }

        //----------------------------------------- 播放部分
        public virtual void Play(string key, int index)
        {
            List<string> effNames = null;
            if (m_EffDataNames.TryGetValue(key, out effNames))
            {
                if (index >= 0 && index < effNames.Count)
                {
                    OnPlay(effNames[index]);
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
        protected virtual void OnPlay(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that was never built.
            m_Effects[name].PlayEff();
        }

        public void Stop(string key, int index)
        {
            List<string> effNames = null;
            if (m_EffDataNames.TryGetValue(key, out effNames))
            {
                if (index >= 0 && index < effNames.Count)
                {
                    OnStop(effNames[index]);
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

        protected virtual void OnStop(string name)
        {
            m_Effects[name].StopEff();
        }

        //----------------------------------------- 重置部分
        public virtual void Reset()
        {
            // Stops every created effect, whether or not it is playing; before InitEffs there are
            // none.
            if (m_Effects == null)
            {
                return;
            }
            foreach (var item in m_Effects)
            {
                item.Value.StopEff();
            }
        }
        //----------------------------------------- 轮询部分
        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Empty hook, called every frame with the frame time.
        /// </summary>
        protected virtual void OnUpdate(float delta)
        {
           
        }

    }//end
}
