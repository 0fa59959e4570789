using LitJson;
using CyriZo.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace CustomTemplet
{
    /// <summary>
    /// data of a model
    /// </summary>
    public class CustomData
    {
        /// <summary>
        /// the position of the model
        /// </summary>
        public CVector3 modelPos;
        /// <summary>
        /// the angle of the model 
        /// </summary>
        public CVector3 modelAngle;
        /// <summary>
        /// the efffect when the model is bore.
        /// </summary>
        public BornEffData bornEffData;
        /// <summary>
        /// data of anim in this model
        /// </summary>
        public SortedDictionary<string, CustomAnimData> customAnimDatas;
        /// <summary>
        /// combine with config - model
        /// </summary>
        public Data_Nml nmlData;

        /// <summary>
        /// Cached after the first lookup and never refreshed, so later changes to customAnimDatas
        /// do not change it.
        /// </summary>
        private string m_IdleAnimName;


        public CustomData()
        {
            modelPos = new CVector3();
            modelAngle = new CVector3();
            bornEffData = new BornEffData();
            customAnimDatas = new SortedDictionary<string, CustomAnimData>();
            nmlData = ScriptableObject.CreateInstance<Data_Nml>();
        }

        /// <summary>
        /// Returns the first animation flagged isIdle in key order; with none flagged it uses the
        /// first key, and with no animations First() throws.
        /// </summary>
        public string GetIdleAnimName()
        {
            if (string.IsNullOrEmpty(m_IdleAnimName))
            {
                foreach (var item in customAnimDatas)
                {
                    if (item.Value.isIdle)
                    {
                        m_IdleAnimName = item.Value.animName;
                        return m_IdleAnimName;
                    }
                }
                m_IdleAnimName = customAnimDatas.First().Value.animName;
            }

            return m_IdleAnimName;
        }
        /// <summary>
        /// A looping idle loops back to itself; otherwise it returns to idle; a missing idle entry
        /// gives ToStop.
        /// </summary>
        public AnimBackType GetIdleBackType()
        {
            // Looked up by animName, which the dictionary key need not match.
            CustomAnimData data = customAnimDatas.Values.FirstOrDefault((CustomAnimData value) => { return value.animName == GetIdleAnimName(); });
            if (data != null)
            {
                return data.isLoop ? AnimBackType.ToLoop : AnimBackType.ToIdle;
            }
            return AnimBackType.ToStop;
        }

        /// <summary>
        /// Reads animations before the transforms; any missing required key or bad bool or number
        /// makes LitJson or Parse throw, and no partial object is returned.
        /// </summary>
        public static CustomData Json2CustomData(string jsonDataString)
        {
            // define a CustomData instance.
            CustomData customData = new CustomData();
            // parser the model json data string to Json Data.
            JsonData modelJsonData = JsonMapper.ToObject(jsonDataString);
            /*
             * get data from json data string.
             */
            JsonData neModelPos = modelJsonData["modelPos"];
            JsonData neModelAngle = modelJsonData["modelAngle"];
            JsonData bornEffData = modelJsonData["bornEffData"];
            JsonData customAnimDatas = modelJsonData["customAnimDatas"];
            JsonData nmlData = modelJsonData["nmlData"];
            foreach (string key in customAnimDatas.Keys)
            {
                JsonData animJsonData = customAnimDatas[key];
                CustomAnimData customAnimData = new CustomAnimData();
                customAnimData.animName = animJsonData["animName"].ToString();
                customAnimData.isIdle = bool.Parse(animJsonData["isIdle"].ToString());
                customAnimData.isLoop = bool.Parse(animJsonData["isLoop"].ToString());
                JsonData interactionsJD = animJsonData["animInteractions"];
                for (int j = 0; j < interactionsJD.Count; j++)
                {
                    JsonData interaction = interactionsJD[j];
                    AnimInteraction customDataInteraction = new AnimInteraction();
                    // A missing interactionType defaults to 0.
                    customDataInteraction.interactionType = (InteractionType)(interaction.Keys.Contains("interactionType") ? int.Parse(interaction["interactionType"].ToString()) : 0);
                    customDataInteraction.openTime = double.Parse(interaction["openTime"].ToString());
                    customDataInteraction.parentPath = interaction.Keys.Contains("parentPath") ? interaction["parentPath"].ToString() : string.Empty;
                    customDataInteraction.triggerPos = JsonMapper.ToObject<CVector3>(interaction["triggerPos"].ToJson());
                    customDataInteraction.triggerScale = JsonMapper.ToObject<CVector3>(interaction["triggerScale"].ToJson());
                    JsonData interactionDatas = interaction["interactionDatas"];
                    for (int k = 0; k < interactionDatas.Count; k++)
                    {
                        JsonData interactionData = interactionDatas[k];
                        string typeName = interactionData["typeName"].ToString();
                        // typeName must be a full type name that Type.GetType can resolve and that
                        // derives from BaseInteractionData; anything else throws.
                        System.Type dataType = System.Type.GetType(typeName);
                        if (dataType == null || !typeof(BaseInteractionData).IsAssignableFrom(dataType))
                        {
                            throw new System.InvalidCastException("Unsupported interaction data type: " + typeName);
                        }
                        BaseInteractionData baseInteractionData = (BaseInteractionData)JsonMapper.ToObject(interactionData.ToJson(), dataType);
                        customDataInteraction.interactionDatas.Add(baseInteractionData);
                    }
                    customAnimData.animInteractions.Add(customDataInteraction);
                }
                // Keys come from the JSON, so the dictionary key can differ from animName.
                customData.customAnimDatas.Add(key, customAnimData);
            }

            customData.modelPos = JsonMapper.ToObject<CVector3>(neModelPos.ToJson());
            customData.modelAngle = JsonMapper.ToObject<CVector3>(neModelAngle.ToJson());
            customData.bornEffData = JsonMapper.ToObject<BornEffData>(bornEffData.ToJson());
            customData.nmlData = JsonMapper.ToObject<Data_Nml>(nmlData.ToJson());
            return customData;
        }
    }

    /// <summary>
    /// data fo each animation
    /// </summary>
    public class CustomAnimData
    {
        /// <summary>
        /// the name of the anim
        /// </summary>
        public string animName;
        /// <summary>
        /// is this anim is idleanim
        /// </summary>
        public bool isIdle;
        /// <summary>
        /// is this anim is loop anim
        /// </summary>
        public bool isLoop;
        /// <summary>
        /// interaction attach in this anim
        /// </summary>
        public List<AnimInteraction> animInteractions;

        public CustomAnimData(string animName)
        {
            this.animName = animName;
            animInteractions = new List<AnimInteraction>();
        }
        public CustomAnimData()
        {
            animInteractions = new List<AnimInteraction>();
        }
    }

    public class AnimInteraction
    {
        public InteractionType interactionType;
        /// <summary>
        /// The time when the trigger should appear.
        /// </summary>
        public double openTime;
        /// <summary>
        /// The trigger give to the model.
        /// </summary>
        public CVector3 triggerPos;
        public CVector3 triggerScale;
        public string parentPath;

        private Transform m_Parent;

        /// <summary>
        /// The argument list of the trigger.
        /// </summary>
        public List<BaseInteractionData> interactionDatas;

        public AnimInteraction()
        {
            triggerPos = new CVector3();
            triggerScale = new CVector3(Vector3.one);
            interactionDatas = new List<BaseInteractionData>();
        }

        /// <summary>
        /// The parent is resolved once and cached; an empty path searches modelParent with an empty
        /// name.
        /// </summary>
        public Transform GetParent(Transform modelParent)
        {
            if (!m_Parent)
            {
                m_Parent = modelParent.FindChild(parentPath);
            }
            return m_Parent;
        }
        /// <summary>
        /// A null parent or the model root clears the path; a parent outside modelParent logs and
        /// leaves the previous path as it was.
        /// </summary>
        public void SetParent(Transform parent, Transform modelParent)
        {
            if (!parent || parent == modelParent)
            {
                parentPath = string.Empty;
                m_Parent = null;
                return;
            }

            string path = parent.name;

            Transform p = parent.parent;
            while (p != modelParent)
            {
                if (!p)
                {
                    Debug.LogError("Set Trigger Parent Error: " + parent);
                    return;
                }

                // Builds the path from the child upward, for example "Arm/Hand" for Hand under Arm
                // under the model.
                path = string.Format("{0}/{1}", p.name, path);
                p = p.parent;
            }
            m_Parent = parent;
            this.parentPath = path;
        }
    }
    /// <summary>
    /// interaction: message that will be send to the 
    /// </summary>
    public class BaseInteractionData
    {
        /// <summary>
        /// name to show in trigger editor
        /// </summary>
        public string showName;
        /// <summary>
        /// full name of the type
        /// </summary>
        public string typeName;
        /// <summary>
        /// the delay time
        /// </summary>
        public double delayTime;

        protected bool m_Single;

        /// <summary>
        /// Intial
        /// </summary>
        public BaseInteractionData()
        {
            // Sets the full runtime type name, which Json2CustomData needs to rebuild the right
            // subclass.
            typeName = this.GetType().FullName;
        }

        /// <summary>
        /// Disable when there are more than one trigger has this interaction.If true only one trigger will play the interaction.
        /// </summary>
        /// <returns></returns>
        public bool IsSingle() { return m_Single; }
    }

    /// <summary>
    /// Ainmation play interaction
    /// </summary>
    public class InteractionData_AnimPlay : BaseInteractionData
    {
        /// <summary>
        /// the animation triggter name
        /// </summary>
        public string animName;
        /// <summary>
        /// the back type of this animation
        /// </summary>
        public AnimBackType animBackType;
    }

    /// <summary>
    /// Play Audio Interaction
    /// </summary>
    public class InteractionData_AudioPlay : BaseInteractionData
    {
        /// <summary>
        /// the type of this audio play
        /// </summary>
        public AudioClipType clipType;
        /// <summary>
        /// the name of the audio
        /// </summary>
        public string clipName;

        private AudioClip clip;

        public void SetClip(AudioClip clip)
        {
            this.clip = clip;
        }
        public AudioClip GetClip()
        {
            return clip;
        }
    }
    /// <summary>
    /// Image play interaction
    /// </summary>
    public class InteractionData_ImagePlay : BaseInteractionData
    {
        /// <summary>
        /// the name of the image
        /// </summary>
        public string imageName;

        private Sprite sprite;

        public void SetImage(Sprite sprite)
        {
            this.sprite = sprite;
        }
        public void SetImage(Texture2D texture)
        {
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
        public Sprite GetImage()
        {
            return sprite;
        }
    }
    /// <summary>
    /// Video play interaction
    /// </summary>
    public class InteractionData_VideoPlay : BaseInteractionData
    {
        /// <summary>
        /// video name
        /// </summary>
        public string videoName;

        /// <summary>
        /// constructor
        /// </summary>
        public InteractionData_VideoPlay()
        {
            m_Single = true;
        }
    }

    /// <summary>
    /// Url play interaction
    /// </summary>
    public class InteractionData_URLPlay : BaseInteractionData
    {
        /// <summary>
        /// url link
        /// </summary>
        public string url;

        /// <summary>
        /// construcctor
        /// </summary>
        public InteractionData_URLPlay()
        {
            m_Single = true;
        }
    }

    #region ConfigInfData

    /// <summary>
    /// inf of audio data
    /// </summary>
    public class CustomAudioInfData : BaseAudioInfData
    {
        /// <summary>
        /// Looping clips never get marked as played, so they play again every time the animation
        /// plays.
        /// </summary>
        public bool loopWithAnim;   //是否随动画循环，如果否，则只播放一次

        private bool isPlayed;      //播放过

        public void SetPlayed()
        {
            if (!loopWithAnim)
            {
                isPlayed = true;
            }
        }

        public bool GetPlayed()
        {
            return isPlayed;
        }

        public override void ResetInf()
        {
            isPlayed = false;
        }
    }

    /// <summary>
    /// inf of image data
    /// </summary>
    public class CustomImageInfData : BaseImageInfData
    {
        public string linkModelString;

        private Transform linkModelTrans;

        /// <summary>
        /// Looked up by path under modelParent once; an empty string gives null and is retried on
        /// each call.
        /// </summary>
        public Transform GetLinkModelTrans(Transform modelParent)
        {
            if (!linkModelTrans && !string.IsNullOrEmpty(linkModelString))
            {
                linkModelTrans = modelParent.FindChild(linkModelString);
            }
            return linkModelTrans;
        }
    }
    #endregion
}
