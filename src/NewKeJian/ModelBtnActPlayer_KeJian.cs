/*
 * Creates one clickable trigger object per model-button config under this transform, keyed by
 * config, and opens them on a delay when their animation starts. OpenBtn hides all buttons, stops
 * pending openings, then schedules each config whose openAnimName matches. A click routes the
 * trigger's index back through Play, which runs the config's acts via GameManager. Init must run
 * before Reset, OpenBtn or Play, since it creates the dictionary and coroutine list.
 */
using System.Collections.Generic;
using System.Collections;
using NewKeJian.Data;
using UnityEngine;
using System;
using NewKeJian.Manager;
using Object = UnityEngine.Object;
namespace NewKeJian
{
    public class ModelBtnActPlayer_KeJian : MonoBehaviour
    {
        public GameObject m_BtnPrefab;
        protected List<Coroutine> m_ModelBtnIEnumerators;
        /// <summary>
        /// Maps each config to its trigger; a trigger's Index is its config's position in the list
        /// given to Init.
        /// </summary>
        protected Dictionary<ModelBtnData_KeJian, ModelBtnTrigger> m_ModelBtnDir;
        /// <summary>
        /// 初始化交互按钮
        /// </summary>
        public virtual void Init(List<ModelBtnData_KeJian> datas)
        {
            m_ModelBtnIEnumerators = new List<Coroutine>();
            m_ModelBtnDir = new Dictionary<ModelBtnData_KeJian, ModelBtnTrigger>();
            for (int i = 0; i < datas.Count; i++)
            {
                ModelBtnData_KeJian data = datas[i];
                // An equal config passed twice makes Dictionary.Add throw.
                GameObject btnObj = Instantiate(m_BtnPrefab);
                btnObj.name = m_BtnPrefab.name + i;
                btnObj.transform.SetParent(transform);
                btnObj.transform.localPosition = data.btnLocalPos.GetVector();
                btnObj.transform.localScale = data.btnLocalScale.GetVector();
                btnObj.transform.localEulerAngles = Vector3.zero;
                var trigger = btnObj.AddComponent<ModelBtnTrigger>();
                trigger.Init(Play, i);
                m_ModelBtnDir.Add(data, trigger);
            }
            // All new buttons start hidden until OpenBtn schedules them.
            Reset();
        }
        public void Clear()
        {
            if (m_ModelBtnIEnumerators != null)
            {
                for (int i = 0; i < m_ModelBtnIEnumerators.Count; i++)
                {
                    StopCoroutine(m_ModelBtnIEnumerators[i]);
                }
                m_ModelBtnIEnumerators.Clear();
            }
            if (m_ModelBtnDir != null)
            {
                m_ModelBtnDir.Clear();
            }
            // Destroy takes effect after the frame, so childCount does not shrink during this
            // loop; the child named ModelBtn_Edit is kept.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name != "ModelBtn_Edit")
                {
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
        }
        /// <summary>
        /// 根据动画名打开按钮
        /// </summary>
        public void OpenBtn(string animName)
        {
            // Starting an animation first hides every button and cancels openings scheduled for
            // the previous one.
            Reset();
            List<ModelBtnData_KeJian> dataTs = FindTriggers(animName);
            for (int i = 0; i < dataTs.Count; i++)
            {
                m_ModelBtnIEnumerators.Add(StartCoroutine(OnOpenBtn(dataTs[i])));
            }
        }
        private IEnumerator OnOpenBtn(ModelBtnData_KeJian data)
        {
            // WaitForSeconds uses scaled time, so the opening delay stretches with speed changes
            // and halts while paused.
            yield return new WaitForSeconds((float)data.openTime);
            m_ModelBtnDir[data].gameObject.SetActive(true);
        }

        /// <summary>
        /// 重置所有按钮
        /// </summary>
        public void Reset()
        {
            foreach (var modelTriggerV in m_ModelBtnDir)
            {
                modelTriggerV.Value.gameObject.SetActive(false);
                modelTriggerV.Value.Reset();
            }
            for (int i = 0; i < m_ModelBtnIEnumerators.Count; i++)
            {
                if (m_ModelBtnIEnumerators[i] != null)
                {
                    StopCoroutine(m_ModelBtnIEnumerators[i]);
                }
            }
            m_ModelBtnIEnumerators.Clear();
        }
        private List<ModelBtnData_KeJian> FindTriggers(string animName)
        {
            List<ModelBtnData_KeJian> datas = new List<ModelBtnData_KeJian>();
            foreach (var modelTriggerV in m_ModelBtnDir)
            {
                if (modelTriggerV.Key.openAnimName == animName)
                {
                    datas.Add(modelTriggerV.Key);
                }
            }
            return datas;
        }

        public void Play(int index)
        {
            Common.RecordHelper.RecordModelBtnTrig(index);
            // Indices at or above the button count are logged; a valid index with no matching
            // trigger yields the default pair, whose null key ends the call.
            if (index < m_ModelBtnDir.Count)
            {
                KeyValuePair<ModelBtnData_KeJian, ModelBtnTrigger> modelTriggerV = FindModelBtnData(index);
                if(modelTriggerV.Key == null || modelTriggerV.Value == null)
                {
                    return;
                }
                ModelBtnData_KeJian data = modelTriggerV.Key;
                ModelBtnTrigger trigger = modelTriggerV.Value;
                // A single-use button hides itself after its click; a multi-use one stays visible.
                if (!data.isMuti)
                {
                    trigger.gameObject.SetActive(false);
                }
                // Every act of the config runs in order within this call.
                for (int i = 0; i < data.GetAllActDatas().Length; i++)
                {
                    BaseModelBtnData baseData = data.GetActData(i);
                    OnPlay(baseData);
                }
            }
            else
            {
                Debug.Log("模型按钮ID错误： " + index);
                return;
            }            
        }
        protected virtual void OnPlay(BaseModelBtnData data)
        {
            // Dispatch by act type; a type matching none of these four is ignored.
            if (data is AnimModelBtnData)
            {
                GameManager._Instance.PlayAnim_ModelBtn(((AnimModelBtnData)data).data);
            }
            else if (data is EffectModelBtnData)
            {
                GameManager._Instance.PlayEff_ModelBtn(((EffectModelBtnData)data).effIndex);
            }
            else if (data is AudioModelBtnData)
            {
                GameManager._Instance.PlayAudio_ModelBtn(((AudioModelBtnData)data).audioIndex);
            }
            else if (data is SoundModelBtnData)
            {
                GameManager._Instance.PlaySound_ModelBtn(((SoundModelBtnData)data).soundIndex);
            }
        }
        private KeyValuePair<ModelBtnData_KeJian, ModelBtnTrigger> FindModelBtnData(int index)
        {
            // Linear search by trigger index; the default pair is returned when none matches.
            foreach (var modelTriggerV in m_ModelBtnDir)
            {
                if (modelTriggerV.Value.Index == index)
                {
                    return modelTriggerV;
                }
            }
            return new KeyValuePair<ModelBtnData_KeJian, ModelBtnTrigger>();
        }
    }
}
