/*
 * Drives loading and start-up of a customised actor. startLoad fetches the templet data file,
 * loads the model through ResourcesManager, then the interaction audio and images, then the born
 * effect, builds clickable hot zones from the animation data, and finally runs the actor's
 * appearance sequence. Init must run before any load, because startLoad works on m_Actor and
 * Init_Model reads m_gyrogameupdate. m_CustomData is the shared state that startLoad fills and
 * that later steps read. Trigger clicks go to playInteraction, which starts timed
 * OnPlayInteraction coroutines that act according to each data entry's type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CyriZo.Resource;
using CyriZo.Player;
using Common;
using CustomTemplet;


namespace CustomTemplet
{
    public class GameManager : MonoBehaviour
    {

        /// <summary>
        /// Assigned in Awake, so it is null until a GameManager wakes, and it points to the most
        /// recently woken one if there are several.
        /// </summary>
        public static GameManager _Instance { get; private set; }

        public CustomActor m_Actor { get; private set; }

        public CustomData m_CustomData { get; private set; }

        GyroGameUpdate m_gyrogameupdate;

        /// <summary>
        /// The model passed to Init_Model; Reset and SetModelTransfromPos act on it, so they need
        /// Init_Model to have run first.
        /// </summary>
        GameObject fourDModel;

        void Awake()
        {
            _Instance = this;
        }

        public void Init()
        {
            // GameObject.Find returns null when no active object is named Actor, and this line
            // would then throw; a main camera without GyroGameUpdate leaves the field null for
            // Init_Model.
            m_gyrogameupdate = Camera.main.GetComponent<GyroGameUpdate>();
            m_Actor = GameObject.Find("Actor").GetComponent<CustomActor>();
        }

        /// <summary>
        /// 用于本地资源测试专用接口
        /// </summary>
        /// <returns></returns>
        IEnumerator TestLoad()
        {
            // Builds local file URLs under Application.dataPath; the templet path keeps a trailing
            // slash because startLoad appends the data file name directly.
            string modelPath = string.Format("{0}/{1}/{2}/{3}", "file://", Application.dataPath, "Res_Test", "ModelEffect");
            string customTempletPath = string.Format("{0}/{1}/{2}/{3}/", "file://", Application.dataPath, "Res_Test", "CustomTemplete");
            string bornEffectpath = string.Format("{0}/{1}/{2}", "file://", Application.dataPath, "Res_BornEffects");
            yield return StartCoroutine(startLoad(modelPath, customTempletPath, bornEffectpath, m_Actor));

            InitTriggers(m_CustomData.customAnimDatas);
            StartCoroutine(InitActor_New());
        }


        public void OnReceivePath(string modelPath, string customTempletePath, string bornEffectPath)
        {
            // Entry point for externally supplied locations; the coroutine loads into m_Actor, so
            // Init must already have run.
            StartCoroutine(startLoad(modelPath, customTempletePath, bornEffectPath, m_Actor));
        }

        public IEnumerator startLoad(string modelPath, string customTempletePath, string bornEffectPath, BaseActor actor)
        {
            Debug.Log("==startLoad==" + customTempletePath);
            WWW customDataWWW = new WWW(customTempletePath + GenelDefine.DataName_Custom);
            yield return customDataWWW;
            // On a failed request the coroutine stops here: m_CustomData keeps its earlier value,
            // and no model, triggers or appearance sequence follow.
            if (!string.IsNullOrEmpty(customDataWWW.error))
            {
                Debug.LogError("Load Custom Templet Data Error: " + customDataWWW.error);
                customDataWWW.Dispose();
                yield break;
            }
            // Parses the JSON text into templet data; the idle animation name and return type are
            // copied to the actor before the model loads.
            m_CustomData = CustomData.Json2CustomData(customDataWWW.text);
            m_Actor.m_IdleAnimName = m_CustomData.GetIdleAnimName();
            m_Actor.m_IdleAnimBackType = m_CustomData.GetIdleBackType();
            customDataWWW.Dispose();
            Debug.Log("==startLoad==4");
            // Each step is awaited in turn; a failed interaction asset or born effect load only
            // logs and does not stop the steps after it.
            yield return StartCoroutine(ResourcesManager._Instance.LoadNetworkResources<CustomAvatar>(modelPath, customTempletePath, m_CustomData.nmlData, m_Actor));
            Debug.Log("==startLoad==5");
            // Interaction assets are looked up in the InteractionRes subfolder of the templet
            // path.
            yield return StartCoroutine(LoadArtResForInteraction(m_CustomData, customTempletePath + "/" + GenelDefine.ArtResPath_Interaction));
            yield return StartCoroutine(LoadBornEffect(bornEffectPath, m_CustomData.bornEffData));
            InitTriggers(m_CustomData.customAnimDatas);

            // Expects a CustomUIImgPlayer somewhere under the actor once the model is loaded; if
            // there is none, GetComponentInChildren returns null and this call throws.
            m_Actor.transform.GetComponentInChildren<CustomUIImgPlayer>().init();

            // Not awaited, so startLoad ends while the appearance sequence keeps running.
            StartCoroutine(InitActor_New());
        }

        /// <summary>
        /// Records the model for Reset and SetModelTransfromPos and attaches the transform and
        /// gesture components it needs.
        /// </summary>
        public void Init_Model(GameObject fbx)
        {
            Debug.Log("==Init_Model==1" + fbx.transform.localScale);

            fourDModel = fbx;

            SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
            // Adds SetModelTransform only when it is absent, so calling this twice does not
            // duplicate it.
            if (m_setmodeltransform == null)
            {
                fourDModel.AddComponent<SetModelTransform>();
                m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
            }
            // Both branches add GestureControlForARGyro; without gyro support the component is
            // switched to gesture mode 3 and SetModelTransform is told that gyro is off.
            if (m_gyrogameupdate.gyroBool)
            {
                fourDModel.AddComponent<GestureControlForARGyro>();
                m_setmodeltransform.setIsSupportGyro = true;
            }
            else
            {
                fourDModel.AddComponent<GestureControlForARGyro>();
                GestureControlForARGyro gestureControl = fourDModel.GetComponent<GestureControlForARGyro>();
                if (gestureControl != null)
                {
                    gestureControl.switchGestureMode(3);
                }
                m_setmodeltransform.setIsSupportGyro = false;
            }
        }

        /// <summary>
        /// Switches the SDK to gyro tracking, adds both transform components to the actor, and
        /// starts placement with the templet's angle and position and a zero scale.
        /// </summary>
        private void SetActorParentGyro(GameObject obj)
        {

            GameGlobal.m_mxrsdkfunction.SwitchToGyroTrackingMode();
            obj.AddComponent<SetModelTransform>();
            obj.AddComponent<FourDExperienceModelControl>();
            StartCoroutine(SetModelTransformPosAndScale(obj, false, m_CustomData.modelAngle.GetVector(), m_CustomData.modelPos.GetVector(), Vector3.zero));
        }

        /// <summary>
        /// Re-applies the templet's rotation and position to the Init_Model model at unit scale; it
        /// needs m_CustomData loaded and fourDModel set.
        /// </summary>
        public void Reset()
        {
            StartCoroutine(SetModelTransformPosAndScale(fourDModel, false, m_CustomData.modelAngle.GetVector(), m_CustomData.modelPos.GetVector(), Vector3.one));
        }


        /// <summary>
        /// Leaves the object untouched unless it carries FourDExperienceModelControl, in which case
        /// it also expects a SetModelTransform on the same object.
        /// </summary>
        public IEnumerator SetModelTransformPosAndScale(GameObject obj, bool isTrue, Vector3 rotAng, Vector3 m_Pos, Vector3 m_Scale)
        {
            Debug.Log("==SetModelTransformPosAndScale==1" + obj.transform.localScale);
            Debug.Log("modelpos======dev" + m_Pos);
            FourDExperienceModelControl m_fourdexperiencemodelcontrol = obj.GetComponent<FourDExperienceModelControl>();
            if (m_fourdexperiencemodelcontrol != null)
            {
                SetModelTransform m_setmodeltransform = obj.GetComponent<SetModelTransform>();
                m_setmodeltransform.rot = rotAng;
                m_setmodeltransform.pos = m_Pos;
                m_setmodeltransform.scale = m_Scale;
                Debug.Log("==SetModelTransformPosAndScale==" + m_setmodeltransform.scale);
                m_fourdexperiencemodelcontrol.StopUpdateModelTransformPos();
                m_fourdexperiencemodelcontrol.islookTransformPos = isTrue;
                // Yielding a plain value waits one frame, so the stopped transform update takes
                // effect before the rotation and scale are re-initialised.
                yield return 2;
                m_fourdexperiencemodelcontrol.InitModelTransformRotAndScale();

                //将模型转向玩家
                float cam_Ang = Camera.main.transform.eulerAngles.y;

                // Adds the templet yaw to the camera yaw and wraps once. For example, camera 300
                // plus 90 gives 390, stored as 30. Because the camera yaw is already in 0..360,
                // any rotAng.y within ±360 lands in 0..360.
                float ang = cam_Ang + rotAng.y;
                if (ang > 360)
                {
                    ang -= 360;
                }
                else if (ang < 0)
                {
                    ang += 360;
                }

                // Keeps only the yaw; pitch and roll are set to zero.
                obj.transform.eulerAngles = new Vector3(0, ang, 0);
            }
            Debug.Log("==SetModelTransformPosAndScale==2" + obj.transform.localScale + "===" + obj.transform.eulerAngles + "===" + obj.transform.localEulerAngles);
        }


        /// <summary>
        /// Like SetModelTransformPosAndScale, but it acts on fourDModel, leaves scale alone and
        /// turns the model toward the viewer differently.
        /// </summary>
        public IEnumerator SetModelTransfromPos(Vector3 rotAng, Vector3 m_Pos)
        {
            FourDExperienceModelControl m_fourdexperiencemodelcontrol = fourDModel.GetComponent<FourDExperienceModelControl>();
            if (m_fourdexperiencemodelcontrol != null)
            {
                SetModelTransform m_setmodeltransform = fourDModel.GetComponent<SetModelTransform>();
                m_setmodeltransform.rot = rotAng;
                m_setmodeltransform.pos = m_Pos;
                m_fourdexperiencemodelcontrol.StopUpdateModelTransformPos();
                m_fourdexperiencemodelcontrol.islookTransformPos = false;
                yield return 2;
                m_fourdexperiencemodelcontrol.InitModelTransformRot();

                //将模型转向玩家
                #region
                float new_Ang = fourDModel.transform.eulerAngles.y;
                // This applies only when yaw is below 180 and the camera's up vector points
                // backward (z < -0.25) and upward (y > 0.25). Then the angle between that vector
                // flattened to z = 0 and world up, minus 15, is added to the yaw. Example: up
                // (0.5, 0.5, -0.7) flattens to (0.5, 0.5, 0), which is 45 degrees from up, so the
                // yaw grows by 30.
                if (new_Ang < 180)
                {
                    Vector3 camVec = Camera.main.transform.up;
                    if (camVec.z < -0.25f && camVec.y > 0.25f)
                    {
                        camVec = new Vector3(camVec.x, camVec.y, 0);
                        new_Ang += Vector3.Angle(camVec, Vector3.up) - 15;

                        fourDModel.transform.eulerAngles = new Vector3(0, new_Ang, 0);
                    }
                }
                #endregion

            }
        }

        /// <summary>
        /// 辅交互资源加载
        /// </summary>
        /// <param name="customData"></param>
        /// <param name="interactionResPath"></param>
        /// <returns></returns>
        private IEnumerator LoadArtResForInteraction(CustomData customData, string interactionResPath)
        {
            // Walks every data entry of every interaction of every animation and loads audio or
            // image assets one at a time, awaiting each; other data types need no asset here.
            foreach (KeyValuePair<string, CustomAnimData> pair in customData.customAnimDatas)
            {
                CustomAnimData customAnimData = pair.Value;
                for (int i = 0; i < customAnimData.animInteractions.Count; i++)
                {
                    AnimInteraction animInteraction = customAnimData.animInteractions[i];

                    for (int j = 0; j < animInteraction.interactionDatas.Count; j++)
                    {
                        BaseInteractionData interactionData = animInteraction.interactionDatas[j];

                        if (interactionData is InteractionData_AudioPlay)
                        {
                            yield return StartCoroutine(LoadAudioClip_Inter(interactionResPath, (InteractionData_AudioPlay)interactionData));
                        }
                        if (interactionData is InteractionData_ImagePlay)
                        {
                            yield return StartCoroutine(LoadImage_Inter(interactionResPath, (InteractionData_ImagePlay)interactionData));
                        }
                    }
                }
            }
        }

        private IEnumerator LoadAudioClip_Inter(string interResPath, InteractionData_AudioPlay interaction)
        {
            if (string.IsNullOrEmpty(interaction.clipName))
            {
                yield break;
            }
            // The clip type enum is formatted by name, so a Sound clip is fetched from
            // <interResPath>/Sound/<clipName>.
            string clipPath = string.Format("{0}/{1}/{2}", interResPath, interaction.clipType, interaction.clipName);
            WWW www = new WWW(clipPath);
            yield return www;
            // On failure the error is logged and SetClip is not called for this entry.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Load Audio Clip of Interaction is Error: " + www.error);
                www.Dispose();
                yield break;
            }
            AudioClip clip = www.audioClip;
            // The clip is named after its file, then stored on the interaction data that
            // PlayInteraction_Audio later reads.
            clip.name = interaction.clipName;
            interaction.SetClip(clip);
            www.Dispose();
        }

        private IEnumerator LoadImage_Inter(string interResPath, InteractionData_ImagePlay interaction)
        {
            if (string.IsNullOrEmpty(interaction.imageName))
            {
                yield break;
            }
            // Images always come from the UIImage subfolder, whatever the interaction.
            string imagePath = string.Format("{0}/{1}/{2}", interResPath, "UIImage", interaction.imageName);
            WWW www = new WWW(imagePath);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Load Image of Interaction is Error: " + www.error);
                www.Dispose();
                yield break;
            }
            Texture2D tex = www.texture;
            tex.name = interaction.imageName;
            interaction.SetImage(tex);
            www.Dispose();
        }

        private IEnumerator LoadBornEffect(string bornEffPath, BornEffData bornEffData)
        {
            // An empty name means no effect was chosen; InitActor_New then skips the whole effect
            // sequence.
            if (string.IsNullOrEmpty(bornEffData.effName))
            {
                Debug.Log("No Born Effect Selected!");
                yield break;
            }
            string effPath = string.Format("{0}/{1}/{2}", bornEffPath, bornEffData.effName, GenelDefine.BornEffectName);
            WWW www = new WWW(effPath);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Load Born Effect Error: " + www.error);
                www.Dispose();
                yield break;
            }
            AssetBundle effAB = www.assetBundle;
            // The cast gives null if the main asset is not a BornEffect; Unload(false) frees the
            // bundle but keeps already loaded assets alive, so the stored effect stays usable.
            BornEffect bornEffect = effAB.mainAsset as BornEffect;
            bornEffData.SetBornEffect(bornEffect);
            effAB.Unload(false);
            www.Dispose();
        }

        /// <summary>
        /// 初始化角色
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitActor_New()
        {
            //显示重置按钮
            GameInteraction.MsgRemoveCWModelLoadingView();
            // The reset button message is sent here and again at the end of the sequence.
            GameInteraction.MsgActiveResetButton();

            //角色父对象初始化
            GameObject actorParent = new GameObject("ActorParent");
            //设置父对象的位置和角色的位置一样
            SetActorParentGyro(m_Actor.gameObject);

            actorParent.transform.localScale = Vector3.one;
            // The parent starts at the actor's world position and the actor is then zeroed inside
            // it, so the born effect spawns where the actor stands.
            actorParent.transform.position = m_Actor.transform.position;

            m_Actor.transform.SetParent(actorParent.transform);
            m_Actor.transform.localPosition = Vector3.zero;
            m_Actor.transform.localEulerAngles = Vector3.zero;

            // Starts invisible; without an effect the scale stays zero here and only
            // Init_ModelTransform later can change it.
            m_Actor.transform.localScale = Vector3.zero;

            // Waits one frame before the effect sequence begins.
            yield return 1;

            //如果有特效则播放特效
            // A named effect that failed to load leaves GetBornEffect null and is skipped.
            if (!String.IsNullOrEmpty(m_CustomData.bornEffData.effName) && m_CustomData.bornEffData.GetBornEffect() != null)
            {
                #region
                // The effect is spawned at the parent and reparented under it with zeroed local
                // offsets.
                GameObject effInstance = Instantiate(m_CustomData.bornEffData.GetBornEffect().m_EffectObj, actorParent.transform.position, actorParent.transform.rotation) as GameObject;

                effInstance.transform.SetParent(actorParent.transform);
                effInstance.transform.localPosition = Vector3.zero;
                effInstance.transform.localEulerAngles = Vector3.zero;


                // The born animation goes on the actor's legacy Animation, which is created if
                // absent; this component is destroyed after the sequence, whether it was added
                // here or was already there.
                Animation anim_Actor = m_Actor.gameObject.GetComponent<Animation>();
                if (!anim_Actor)
                {
                    anim_Actor = m_Actor.gameObject.AddComponent<Animation>();
                }
                AnimationClip bornEffAnim = m_CustomData.bornEffData.GetBornEffect().m_ActorAnim;
                anim_Actor.AddClip(bornEffAnim, bornEffAnim.name);
                anim_Actor.clip = bornEffAnim;

                // Yielding the spawned object waits one frame.
                yield return effInstance;

                //角色动画和音效出现的时间
                float animTime = m_CustomData.bornEffData.GetBornEffect().m_ActorAnimDelyTime;
                float soundTime = m_CustomData.bornEffData.GetBornEffect().m_SoundDelyTime;

                // Expects an AudioSource somewhere under the effect; the sound starts after its
                // own delay while the coroutine waits out the animation delay.
                AudioSource bornEffSound = effInstance.transform.GetComponentInChildren<AudioSource>();

                bornEffSound.PlayDelayed(soundTime);
                yield return new WaitForSeconds(animTime);

                //父类跟随特效
                actorParent.transform.position = m_Actor.transform.position;
                // The parent is moved to the actor's current position first, then the born
                // animation plays.
                anim_Actor.Play();

                float bornTime = m_CustomData.bornEffData.GetBornEffect().bornTime;

                // Waits the rest of bornTime after the animation delay, never a negative time, so
                // the total wait is bornTime, or animTime if that is larger. Example: bornTime 3
                // and animTime 1 wait 2 more seconds.
                yield return new WaitForSeconds(Mathf.Clamp(bornTime - animTime, 0, float.PositiveInfinity));

                Destroy(anim_Actor);
                Destroy(effInstance);
                #endregion
            }

            // The actor leaves the temporary parent before that parent is destroyed, so
            // Destroy(actorParent) does not take the actor with it.
            m_Actor.transform.SetParent(null);

            GameGlobal.m_NewCourseWareControl.Init_ModelTransform(m_Actor.gameObject);
            Destroy(actorParent);
            // Returns to the idle animation that startLoad copied from the templet data.
            m_Actor.BackToIdle_Custom();

            //显示重置按钮
            GameInteraction.MsgActiveResetButton();
        }


        /// <summary>
        /// Animations are visited in sorted key order. Each interaction gets one trigger in list
        /// order, and index numbers the triggers within one animation. For types other than Normal
        /// and Sub, trigger stays null and null is passed to AddHotSpot.
        /// </summary>
        private void InitTriggers(SortedDictionary<string, CustomAnimData> customAnimDataDic)
        {
            foreach (KeyValuePair<string, CustomAnimData> anim in customAnimDataDic)
            {
                CustomAnimData customAnimData = anim.Value;
                int index = 0;
                foreach (AnimInteraction interaction in customAnimData.animInteractions)
                {
                    Trigger_Base trigger = null;

                    switch (interaction.interactionType)
                    {
                        case InteractionType.Normal:
                            trigger = InitTrigger_Normal(customAnimData.animName, index++, interaction);
                            break;
                        case InteractionType.Sub:
                            trigger = InitTrigger_Sub(customAnimData.animName, index++, interaction);
                            break;
                        default:
                            break;
                    }
                    m_Actor.AddHotSpot(customAnimData.animName, trigger);
                }
            }
        }

        /// <summary>
        /// 初始化单点交互热区
        /// </summary>
        /// <param name="animName"></param>
        /// <param name="index"></param>
        /// <param name="interaction"></param>
        /// <returns></returns>
        private Trigger_Base InitTrigger_Normal(string animName, int index, AnimInteraction interaction)
        {
            // Creates the object with BaseTrigger already attached, named
            // Trigger_<animName>_<index>; Init then parents, places and scales it and adds its
            // collider.
            GameObject triggerBase = new GameObject(string.Format("Trigger_{0}_{1}", animName, index), new Type[] { typeof(BaseTrigger) });

            BaseTrigger trigger = triggerBase.GetComponent<BaseTrigger>();

            trigger.Init((float)interaction.openTime, interaction.triggerPos.GetVector(), interaction.triggerScale.GetVector(), interaction.GetParent(m_Actor.transform));

            // The closure captures this interaction, so one click plays all of its data entries.
            trigger.InitActions(delegate
            {
                playInteraction(interaction);
            });

            return trigger;
        }
        /// <summary>
        /// 初始化复交互热区
        /// </summary>
        /// <param name="animName"></param>
        /// <param name="index"></param>
        /// <param name="interaction"></param>
        /// <returns></returns>
        private Trigger_Base InitTrigger_Sub(string animName, int index, AnimInteraction interaction)
        {
            GameObject triggerBase = new GameObject(string.Format("Trigger_{0}_{1}", animName, index), new Type[] { typeof(SubTrigger) });

            SubTrigger subTrigger = triggerBase.GetComponent<SubTrigger>();

            subTrigger.Init((float)interaction.openTime, interaction.triggerPos.GetVector(), interaction.triggerScale.GetVector(), interaction.GetParent(m_Actor.transform));

            // Every data entry becomes its own node button; the total count is passed so that each
            // node can work out its place in the column.
            int actionCount = interaction.interactionDatas.Count;

            for (int i = 0; i < actionCount; i++)
            {
                AddSubAction(subTrigger, actionCount, interaction.interactionDatas[i]);
            }

            return subTrigger;
        }
        /// <summary>
        /// 初始化复交互节点
        /// </summary>
        /// <param name="subTrigger"></param>
        /// <param name="actionCount"></param>
        /// <param name="interactionData"></param>
        private void AddSubAction(SubTrigger subTrigger, int actionCount, BaseInteractionData interactionData)
        {
            // Each node plays only its own data entry, and showName is its label.
            subTrigger.InitNodeTrigger(actionCount, interactionData.GetType(), interactionData.showName, delegate
            {
                playInteraction(interactionData);
            });
        }

        /// <summary>
        /// 开始播放人物与辅道具的交互
        /// </summary>
        /// <param name="animInteraction"></param>
        private void playInteraction(AnimInteraction animInteraction)
        {
            // StopCoroutine by name stops every running OnPlayInteraction on this behaviour, so a
            // new click cancels any still-pending delayed entries. One coroutine is then started
            // per entry, and each waits its own delay on its own.
            StopCoroutine("OnPlayInteraction");
            for (int i = 0; i < animInteraction.interactionDatas.Count; i++)
            {
                StartCoroutine("OnPlayInteraction", animInteraction.interactionDatas[i]);
            }
        }

        /// <summary>
        /// 开始播放人物与辅道具的交互(复交互)
        /// </summary>
        /// <param name="interactionData"></param>
        private void playInteraction(BaseInteractionData interactionData)
        {
            // Same cancellation as above, but only the one chosen entry runs.
            StopCoroutine("OnPlayInteraction");
            StartCoroutine("OnPlayInteraction", interactionData);

        }

        private IEnumerator OnPlayInteraction(BaseInteractionData interactionData)
        {
            if (interactionData == null)
            {
                yield break;
            }

            // The delay counts from the click: entries with delays 0 and 2 start together, and the
            // second acts 2 seconds later. An unknown type does nothing after the wait.
            yield return new WaitForSeconds((float)interactionData.delayTime);

            if (interactionData is InteractionData_AnimPlay)
            {
                PlayInteraction_Anim((InteractionData_AnimPlay)interactionData);
            }
            else if (interactionData is InteractionData_AudioPlay)
            {
                PlayInteraction_Audio((InteractionData_AudioPlay)interactionData);
            }
            else if (interactionData is InteractionData_ImagePlay)
            {
                PlayInteraction_Image((InteractionData_ImagePlay)interactionData);
            }
            else if (interactionData is InteractionData_VideoPlay)
            {
                PlayInteraction_Video((InteractionData_VideoPlay)interactionData);
            }
            else if (interactionData is InteractionData_URLPlay)
            {
                PlayInteraction_URL((InteractionData_URLPlay)interactionData);
            }
        }

        private void PlayInteraction_Anim(InteractionData_AnimPlay interaction)
        {
            m_Actor.PlayAnimation(interaction.animBackType, interaction.animName, false);
        }

        private void PlayInteraction_Audio(InteractionData_AudioPlay interaction)
        {
            // Audio and Sound clips go to different actor channels; any other clip type value does
            // nothing.
            switch (interaction.clipType)
            {
                case AudioClipType.Audio:
                    {
                        m_Actor.PlayInterAudio(interaction.GetClip());
                        break;
                    }
                case AudioClipType.Sound:
                    {
                        m_Actor.PlayInterSound(interaction.GetClip());
                        break;
                    }
            }
        }

        private void PlayInteraction_Image(InteractionData_ImagePlay interaction)
        {
            m_Actor.PlayInterImage(interaction.GetImage());
        }
        private void PlayInteraction_Video(InteractionData_VideoPlay interaction)
        {
            // Searches the scene for a MoviePlayTrackControl on each call; if none exists, this
            // returns null and the next line throws.
            MoviePlayTrackControl movieControl = FindObjectOfType<MoviePlayTrackControl>();
            movieControl.SetMoviesPath(interaction.videoName);
            movieControl.startPlayMoive();
        }
        private void PlayInteraction_URL(InteractionData_URLPlay interaction)
        {
            Application.OpenURL(interaction.url);
        }
    }
}
