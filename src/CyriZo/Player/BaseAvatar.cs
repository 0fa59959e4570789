//**********************************************
// Class Name	: BaseAvatar
// Discription	: 动画角色，直接挂载在角色父物体上
//**********************************************

using Common;
using CyriZo.Data;
using Others;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CyriZo.Player
{
    /// <summary>
    /// Drives an animated model. Init wires up the Animator, collects ground objects, wraps word
    /// models so they turn with the camera, adds Mirror components, builds word tags with lines,
    /// and registers listeners fired on each play. OnPlay fills a queue of trigger names and starts
    /// the first; PlayNext starts the next. AnimatorPlay hides every word tag, then fires the
    /// trigger or replays the current state, and raises the play event. PlayEff, PlayAudio and the
    /// similar methods only send a message to the parent object, and Unity's SendMessage reports an
    /// error when no receiver exists.
    /// </summary>
    public class BaseAvatar : MonoBehaviour
    {
        //参数配置
        public static string m_IdleTriggerName = "root0";

        //模型配置  
        
        protected Animator m_Animator;

        /// <summary>
        /// Trigger names waiting to play, in order. OnPlay clears and refills it.
        /// </summary>
        protected Queue<string> m_TriggersWaitPlay = new Queue<string>();
        /// <summary>
        /// Each read dequeues a trigger. In loop mode the last remaining trigger is put back, so
        /// with A, B queued the reads give A, B, B, B and only the final trigger repeats. An empty
        /// queue gives null.
        /// </summary>
        protected string m_NextTrigger
        {
            get {
                if (m_TriggersWaitPlay.Count > 0)
                {
                    string trrigger = m_TriggersWaitPlay.Dequeue();
                    if (m_IsAnimTriggersLoop && m_TriggersWaitPlay.Count == 0)
                    { m_TriggersWaitPlay.Enqueue(trrigger); }
                    return trrigger;
                }else
                {
                    return null;
                }
            }
        }
        private bool m_IsAnimTriggersLoop;

        private GameObject[] m_Grounds;

        private GameObject[] m_Words;

        protected Dictionary<string, List<WordTag>> m_WordTags;


        protected UnityEvent m_Events_PlayAnim;

        /// <summary>
        /// The last trigger played. It also serves as the Animator state name in RePlayAnim and as
        /// the key for word tags. If no play has set it, InitAnimCtrl fills it with the current
        /// clip name.
        /// </summary>
        public string m_CurrentTrigger;

        /// <summary>
        /// Steps run in this order. InitAnimCtrl finishes synchronously up to its yield, and
        /// InitWordTags keeps going over later frames, so tags may not exist yet when Init returns.
        /// groundStrings and mirrorStrings entries are rewritten in place.
        /// </summary>
        public virtual void Init(
            RuntimeAnimatorController animCtrl,
            string[] groundStrings,
            Dictionary<string, List<WordTag>> wordTags,
            GameObject linePrefab,
            GameObject textPrefab,
            string[] mirrorStrings,
            params UnityAction[] actions_TriggerAnim
            )
        {
            //Animator
            StartCoroutine(InitAnimCtrl(animCtrl));

            //Ground
            InitGround(groundStrings);
            
            //Words
            InitWords();
            
            //ModelMirror
            InitModelMirror(mirrorStrings);

            //WordTag
            StartCoroutine(InitWordTags(wordTags, linePrefab, textPrefab));
            
            //Events
            RegisterPlayAnimEvent(actions_TriggerAnim);
        }
       
        /// <summary>
        /// StartCoroutine runs this synchronously up to the first yield, so m_Animator is set by
        /// the time Init returns. m_CurrentTrigger is only filled one frame later, unless a play has
        /// set it by then.
        /// </summary>
        private IEnumerator InitAnimCtrl(RuntimeAnimatorController animCtrl)
        {
            //Get Animator
            m_Animator = gameObject.GetComponent<Animator>();
            // Speed 0 holds the model still until AnimatorPlay sets it to 1.
            if (m_Animator)
            { m_Animator.speed = 0; }
            if (!m_Animator)
            { Debug.Log("No Animator Found on this GameObject: " + gameObject.name); }
            else
            {
                //Init Animator Ctrl
                m_Animator.runtimeAnimatorController = animCtrl;
                // Waiting a frame lets the new controller enter its first state before the first
                // clip on layer 0 is read.
                yield return null;
                //get current animator state
                if (string.IsNullOrEmpty(m_CurrentTrigger))
                { m_CurrentTrigger = m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name; }
            }
        }

        /// <summary>
        /// A path that starts with this object's name loses that name plus one separator character.
        /// For an object named Car, Car/Floor becomes Floor. Each resulting path must resolve to a
        /// child, because .gameObject is read from the result.
        /// </summary>
        private void InitGround(string[] groundStrings)
        {
            //Init Grounds
            m_Grounds = new GameObject[groundStrings.Length];
            for (int i = 0; i < m_Grounds.Length; i++)
            {
                //remove root node name
                if (groundStrings[i].StartsWith(gameObject.name))
                {
                    groundStrings[i] = groundStrings[i].Remove(0, gameObject.name.Length + 1);
                }
                //get ground
                m_Grounds[i] = transform.FindChild(groundStrings[i]).gameObject;
            }
        }

        /// <summary>
        /// Each child of the word-control node must hold a model named by GenelDefine.m_WordName
        /// formatted with the child's index. That model moves into a new container, which takes
        /// over its local position and scale and gets world rotation zero. The model is reset to
        /// the container's origin at unit scale, and LookToCam on the container turns the word with
        /// the camera. A child without the model logs an error and leaves a null slot in m_Words.
        /// </summary>
        private void InitWords()
        {
            //Get Words Trans
            Transform wordTrans = transform.FindChild(GenelDefine.m_WordCtrlName);
            if (!wordTrans)
            {
                Debug.LogWarning("No Word?");
                return;
            }
            else
            {
                //init Texts
                m_Words = new GameObject[wordTrans.childCount];
                for (int i = 0; i < m_Words.Length; i++)
                {
                    Transform old = wordTrans.GetChild(i).FindChild(string.Format(GenelDefine.m_WordName, i));
                    if (!old)
                    {
                        Debug.LogError("不符合标准的字体模型：" + i);
                        continue;
                    }
                    else
                    {
                        GameObject container = new GameObject(string.Format(GenelDefine.m_WordName, i));
                        container.transform.SetParent(old.parent);
                        container.transform.localScale = old.localScale;
                        container.transform.eulerAngles = Vector3.zero;
                        container.transform.localPosition = old.localPosition;

                        old.SetParent(container.transform);
                        old.localPosition = Vector3.zero;
                        old.localScale = Vector3.one;
                        
                        m_Words[i] = container.gameObject;
                        m_Words[i].AddComponent<LookToCam>();
                    }
                }
            }
        }

        /// <summary>
        /// For each tag with both targets named, places a text prefab and a line prefab at the
        /// target nodes. It sizes the text background from the string length and draws the line to
        /// the text. Both are then moved under their targets, and the text target is scaled to zero
        /// so the tag starts hidden. Each instantiate yields, so one frame passes per object.
        /// </summary>
        private IEnumerator InitWordTags(
            Dictionary<string, List<WordTag>> wordTags, 
            GameObject linePrefab, 
            GameObject wordPrefab,
            WordTag.LanguageType languageType = WordTag.LanguageType.Chinese)
        {
            if (wordTags != null)
            {
                m_WordTags = wordTags;
                foreach (var pair in wordTags)
                {
                    foreach (var item in pair.Value)
                    {
                        //空引用判断
                        if (string.IsNullOrEmpty(item.textTarget) 
                            || string.IsNullOrEmpty(item.lineTarget))
                        {
                            Debug.LogError("字体面片目标未指定！");
                            continue;
                        }

                        //获取坐标
                        Transform text_targetPos = transform.FindChild(item.textTarget);
                        Transform line_targetPos = transform.FindChild(item.lineTarget);

                        //宿主目标
                        item.SetTrans(line_targetPos, text_targetPos);

                        //初始化字体
                        GameObject text = Instantiate(wordPrefab, text_targetPos.localPosition, text_targetPos.localRotation) as GameObject;
                        yield return text;
                        //重置文字大小
                        text.transform.GetChild(0).localScale = Vector3.zero;
                        //改变文字内容
                        text.transform.GetComponentInChildren<TextMesh>().text = item.textString;
                        //中英字母个数计算
                        int stringLength = CommonHelper.GetStringLength(item.textString);
                        Transform textBg = text.transform.FindChild("Word/BG");
                        // Width is 25 per counted character plus 20, so a length of 4 gives a 120
                        // by 60 background.
                        textBg.localScale = new Vector3(25 * stringLength + 20, 60, 1);

                        //初始化线条
                        GameObject line = Instantiate(linePrefab, line_targetPos.localPosition, line_targetPos.localRotation) as GameObject;
                        yield return line;

                        //连线隐藏
                        line.GetComponent<LineRenderer>().enabled = false;

                        //划线
                        line.GetComponent<ModelTagLine>().DrawLine_New(text.transform.GetChild(0), textBg.localScale / 100);

                        //调整到父级
                        text.transform.SetParent(text_targetPos);
                        text.transform.localScale = Vector3.one;
                        text.transform.localPosition = Vector3.zero;
                        text.transform.localEulerAngles = Vector3.zero;
                        // After parenting, the text sits at the target's origin and its first
                        // child is set to half scale.
                        text.transform.GetChild(0).localScale = Vector3.one * 0.5f;
                        //tag根节点隐藏
                        text_targetPos.localScale = Vector3.zero;
                        //显示
                        Renderer[] textRenders = text.transform.GetComponentsInChildren<Renderer>();
                        foreach (var item_render in textRenders)
                        {
                            item_render.enabled = true;
                        }


                        //调整父级
                        line.transform.SetParent(line_targetPos);
                        line.transform.localScale = Vector3.one;
                        line.transform.localPosition = Vector3.zero;
                        line.transform.localEulerAngles = Vector3.zero;
                        //线条显示
                        line.GetComponent<LineRenderer>().enabled = true;
                        //显示
                        Renderer[] lineRenders = line.transform.GetComponentsInChildren<Renderer>();
                        foreach (var item_render in lineRenders)
                        {
                            item_render.enabled = true;
                        }
                    }
                }
            }
        }

        private void InitModelMirror(string[] mirrorStrings)
        {
            // IsArrayEmpty decides the early return. Null and empty entries are skipped, and the
            // other paths are shortened as in InitGround.
            if (CommonHelper.IsArrayEmpty(mirrorStrings, true))
                return;

            for (int i = 0; i < mirrorStrings.Length; i++)
            {
                if (string.IsNullOrEmpty(mirrorStrings[i]))
                    continue;
                //remove root node name
                if (mirrorStrings[i].StartsWith(gameObject.name))
                {
                    mirrorStrings[i] = mirrorStrings[i].Remove(0, gameObject.name.Length + 1);
                }
                //get mirror
                GameObject mirror = transform.FindChild(mirrorStrings[i]).gameObject;
                // Renderer.material gives this renderer its own material instance. Mirror is added
                // only when the shader name contains "Mirror".
                Material mirrorMat = mirror.GetComponent<Renderer>().material;
                if (mirrorMat.shader.name.Contains("Mirror"))
                {
                    mirror.AddComponent<Mirror>();
                }
            }
        }

        /// <summary>
        /// 注册动画播放事件
        /// </summary>
        public void RegisterPlayAnimEvent(UnityAction[] actions)
        {
            // Creates a new event each call, so listeners from an earlier call are dropped.
            m_Events_PlayAnim = new UnityEvent();
            for (int i = 0; i < actions.Length; i++)
            {
                m_Events_PlayAnim.AddListener(actions[i]);
            }
        }

        /// <summary>
        /// 开始播放动画
        /// </summary>
        /// <param name="triggers">触发器</param>
        public virtual void OnPlay(params string[] triggers)
        {
            OnPlay(false, triggers);
        }
        /// <summary>
        /// 开始播放动画
        /// </summary>
        /// <param name="isLoop">循环？</param>
        /// <param name="triggers">触发器</param>
        public virtual void OnPlay(bool isLoop, params string[] triggers)
        {
            // The loop flag is set before refilling, because the first read of m_NextTrigger
            // already depends on it. The old queue is discarded.
            m_IsAnimTriggersLoop = isLoop;
            m_TriggersWaitPlay.Clear();
            for (int i = 0; i < triggers.Length; i++)
            {
                m_TriggersWaitPlay.Enqueue(triggers[i]);
            }

            if (m_Animator)
            {
                // Only the first trigger plays now; the rest wait for PlayNext. Without an
                // Animator the queue is filled but nothing starts.
                string trigger = m_NextTrigger;
                if (!string.IsNullOrEmpty(trigger))
                { AnimatorPlay(trigger); }
            }
        }

        //播放动画
        protected virtual void AnimatorPlay(string trigger)
        {
            ClearWordTags();
            m_Animator.speed = 1f;
            Debug.Log("BaseAvatar.AnimatoPlay:  " + trigger);
            // Firing the trigger already in effect would not restart it, so the current state is
            // replayed from the start instead.
            if (trigger == m_CurrentTrigger)
            { RePlayAnim(); }
            else
            {
                m_Animator.SetTrigger(trigger);
                m_CurrentTrigger = trigger;
            }
            // The event exists only after RegisterPlayAnimEvent, which Init calls.
            m_Events_PlayAnim.Invoke();
        }

        //重播当前动画
        public virtual void RePlayAnim()
        {
            m_Animator.speed = 0;
            // Restarts the state named by m_CurrentTrigger on layer 0 at normalized time 0, so
            // that name must also be a state name.
            m_Animator.Play(m_CurrentTrigger, 0, 0.0f);
            m_Animator.speed = 1;
        }

        //地面切换
        public void ToggleGround(bool able)
        {
            // Does nothing until InitGround has filled the array.
            if (m_Grounds != null)
            {
                for (int i = 0; i < m_Grounds.Length; i++)
                { m_Grounds[i].SetActive(able); }
            }
        }



        //字体面片切换
        protected virtual void ToggleWordTag(WordTag wordTag, int scale)
        {
            Transform textTrans = wordTag.GetTextTrans();
            Transform lineTrans = wordTag.GetLineTrans();
            // Callers pass 0 to hide and 1 to show. Over 0.1 s the text is scaled, and the line's
            // scale is tweened from its current m_LineScale, calling SetLineScale on the line's
            // first child at each update.
            iTween.ScaleTo(textTrans.gameObject, iTween.Hash("scale", Vector3.one * scale, "time", 0.1f, "easetype", "linear"));
            float lineScale = lineTrans.GetComponentInChildren<ModelTagLine>().m_LineScale;
            iTween.ValueTo(lineTrans.gameObject,
                iTween.Hash(
                    "from", lineScale,
                    "to", scale,
                    "time", 0.1f,
                    "easeType", "linear",
                    "onupdate", "SetLineScale",
                    "onupdatetarget", lineTrans.GetChild(0).gameObject
                    )
                );
        }
        //隐藏所有字体面片
        protected virtual void ClearWordTags()
        {
            // Nothing to hide before InitWordTags has stored the map. Tags under every key are
            // hidden, not just the current trigger's.
            if (m_WordTags == null)
                return;
            foreach (var item in m_WordTags)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    ToggleWordTag(item.Value[i], 0);
                }
            }
        }

        //---------------------------------------流程调节函数


        public static readonly string EffectFunName = "PlayEff";
        public void PlayEff(int effID)
        {
            // Each of these forwarders needs a parent transform.
            transform.parent.SendMessage("OnPlayEff", effID);
        }
        public void StopEff(int effID)
        {
            transform.parent.SendMessage("OnStopEff", effID);
        }
        public void ClearEff()
        {
            transform.parent.SendMessage("ClearEffects");
        }

        /// <summary>
        /// These static strings hold the names of the forwarding methods that follow.
        /// </summary>
        public static readonly string AudioFunName = "PlayAudio";
        public void PlayAudio(int audioID)
        {
            transform.parent.SendMessage("OnPlayAudio", audioID);
        }

        public void StopAudio()
        {
            transform.parent.SendMessage("OnStopAudio");
        }

        public static readonly string SoundFunName = "PlaySnd";
        public void PlaySnd(int sndID)
        {
            transform.parent.SendMessage("OnPlaySnd", sndID);
        }

        public void StopSnd()
        {
            transform.parent.SendMessage("OnStopSnd");
        }
        public static readonly string UiImageFunName = "PlayUIImg";
        public void PlayUIImg(int linkID)
        {
            transform.parent.SendMessage("OnPlayUIImg", linkID);
        }
        public void StopUIImg(int id)
        {
            transform.parent.SendMessage("OnStopUIImg", id);
        }

        //给宿主的接口
        protected virtual void ShowWordTag(int wordID)
        {
            List<WordTag> tags = null;
            // Tags are looked up under the current trigger. An unknown trigger or an index outside
            // the list does nothing. m_WordTags must already be set.
            if (m_WordTags.TryGetValue(m_CurrentTrigger, out tags) 
                && wordID < tags.Count && wordID >= 0 )
            {
                ToggleWordTag(tags[wordID], 1);
            }
        }
        protected virtual void HideWordTag(int wordID)
        {
            List<WordTag> tags = null;
            if (m_WordTags.TryGetValue(m_CurrentTrigger, out tags)
                && wordID < tags.Count && wordID >= 0)
            {
                ToggleWordTag(tags[wordID], 0);
            }
        }

        //播放下一个动作
        public virtual void PlayNext()
        {
            // An empty queue does nothing. In loop mode the last trigger keeps coming back and
            // replays through RePlayAnim.
            string trigger = m_NextTrigger;
            if (!string.IsNullOrEmpty(trigger))
            { AnimatorPlay(trigger); }
        }

        public void BackToIdle()
        {
            // Sends a message only; the state change is left to the parent's receiver.
            transform.parent.SendMessage("OnBackToIdle");
        }

    }//end
}
