/*
 * Holds art-resource records that pair a name and a JSON configuration string with a Unity asset,
 * plus ScriptableObject effect descriptions that build effect components on an actor at runtime.
 * BaseArtResData serializes the configuration only as text. GetConfigData parses that text on
 * demand into a cached object, and both SetConfigString overloads drop the cache so the next read
 * parses again. AudioClipData, BGMData, UIImageData and EffectData each add one serialized asset
 * field to that base. Most BaseEffData subclasses find a child under the actor, add their effect
 * component there, copy their settings onto it and only then call its Init; ParticleEffData
 * instead instantiates a prefab under the found child.
 */
using UnityEngine;
using CyriZo.Effect;

namespace CyriZo.Data
{
    /// <summary>
    /// 美术资源基本数据
    /// 用以辅助美术资源脚本内部查找相关数据，方便跨场景引用，防止场景加载访问空对象
    /// 该类的意义在于双向的绑定并临时储存数据，防止被卸载
    /// 考虑到工具性质，为节省开发时间，不为 configData 的访问设置联通性和保护等级
    /// configData在工具加载后，需手动调用方法联通资源数据，调用时机大致介于 Initgame 和 EnterGame 之间的适当时间
    /// </summary>
    [System.Serializable]
    public class BaseArtResData
    {

        /// <summary>
        /// Identifies the resource; IsResNull treats both a null and an empty name as no resource.
        /// </summary>
        public string resName;

        /// <summary>
        /// 以字符串的方式保存数据信息
        /// </summary>           
        public string configDataString;
        /// <summary>
        /// 像引用一样保存数据信息
        /// </summary>     
        private BaseConfigData configData;          
        
        //----------------------------------------

        public BaseArtResData() {  }

        /// <summary>
        /// 资源名称是否为空
        /// </summary>
        /// <returns>是否为空</returns>
        public bool IsResNull()
        {
            return (string.IsNullOrEmpty(resName)) ? true : false;
        }

        /// <summary>
        /// 设置 配置数据 文本值
        /// </summary>
        /// <param name="value"></param>
        public void SetConfigString(string value)
        {
            // Replacing the text invalidates the cached parsed object, so the next GetConfigData
            // parses this string instead of returning an object built from the old one.
            configDataString = value;
            configData = null;
        }

        /// <summary>
        /// 设置 配置数据 文本值 的泛型方法
        /// </summary>
        /// <typeparam name="T">BaseConfigData及其子类</typeparam>
        /// <param name="item">相应的BaseConfigData类型的值</param>
        public void SetConfigString<T>(T item) where T : BaseConfigData
        {
            // The object is turned into JSON with LitJson and stored as text, the same form the
            // string overload keeps; the cache is cleared rather than set to item, so a later
            // GetConfigData builds its object from this JSON.
            configDataString = LitJson.JsonMapper.ToJson(item);
            configData = null;
        }

        /// <summary>
        /// 获取 配置数据 原始值
        /// </summary>
        /// <typeparam name="T">BaseConfigData及其子类</typeparam>
        /// <returns>相应的BaseConfigData类型的 configData</returns>
        public T GetConfigData<T>() where T : BaseConfigData
        {
            // A null or empty string means there is no configuration: null is returned and the
            // cache is left as it is. Unity serializes only configDataString, not the private
            // cache, so after loading the cache starts null and the first call here rebuilds it.
            if (string.IsNullOrEmpty(configDataString))
            {    
                return null;
            }
            else
            {
                    // configData is parsed once and then cached until configDataString is set
                    // again, or a T the cached object is not asks for it.
                    if(configData == null || !(configData is T))
                        configData = BaseConfigData.ToData<T>(configDataString);


                return configData as T;
            }
        }

        /// <summary>
        /// 还原至初始状态
        /// </summary>
        public void ResetInfo()
        {  
            // Only the cached parsed object is reset. If GetConfigData has not run since the last
            // SetConfigString or load, nothing happens, and configDataString is left unchanged in
            // either case.
            if (configData != null)
                configData.ResetInf();


        }
    }

    //----------------------------------------

    /// <summary>
    /// 音频片段的基本拥有者
    /// </summary>
    [System.Serializable]
    public class AudioClipData:BaseArtResData
    {
        /// <summary>
        /// Private but serialized, so the clip is stored with the asset; code reads and replaces it
        /// through GetClip and SetClip.
        /// </summary>
        [SerializeField]
        private AudioClip m_Clip;

        //----------------------------------------

        public AudioClipData()
            :base()
        {

        }

        /// <summary>
        /// 音频片段的初始化
        /// </summary>
        /// <param name="clip">所使用的音频片段</param>
        public AudioClipData(AudioClip clip)
        {
            // This constructor sets only the clip, so resName stays empty and IsResNull reports
            // true until a name is assigned.
            m_Clip = clip;
        }

        public AudioClipData(string clipName)
        { 
            this.resName = clipName;
        }


        public AudioClipData(string clipName, AudioClip clip)
        { 
            this.resName = clipName;
            this.m_Clip = clip;
        }

        
        public AudioClip GetClip()
        {
            return m_Clip;
        }

        public void SetClip(AudioClip clip)
        {
            m_Clip = clip;
        }
        
    }

    /// <summary>
    /// 背景音乐片段的基本拥有者
    /// </summary>
    [System.Serializable]
    public class BGMData : BaseArtResData
    {
        /// <summary>
        /// Private but serialized, so the music clip is stored with the asset and reached through
        /// GetBGM and SetBGM.
        /// </summary>
        [SerializeField]
        private AudioClip m_BGMClip;


        public BGMData()
            : base()
        {
           
        }

        /// <summary>
        /// BGM背景音乐的初始化
        /// </summary>
        /// <param name="bgmClip">所使用的背景音乐片段</param>
        public BGMData(AudioClip bgmClip)
        {
            // Only the clip is set, so resName stays empty and IsResNull reports true.
            m_BGMClip = bgmClip;
        }
        /// <summary>
        /// BGM背景音乐的初始化
        /// </summary>
        /// <param name="bgmName">所使用的背景音乐名称</param>
        public BGMData(string bgmName)
        { 
            resName = bgmName;
        }

        /// <summary>
        /// A call that passes only a name binds to the single-string constructor above, not this
        /// one, because C# prefers the overload with no omitted optional arguments; both end with
        /// the same name and a null clip.
        /// </summary>
        public BGMData(string bgmName,AudioClip bgmClip = null)
        {
            this.resName = bgmName;
            this.m_BGMClip = bgmClip;
        }

        public AudioClip GetBGM()
        {
            return m_BGMClip;
        }

        public void SetBGM(AudioClip bgm)
        {
            m_BGMClip = bgm;
        }
       

    }

    /// <summary>
    /// Image素材的基本拥有者
    /// </summary>
    [System.Serializable]
    public class UIImageData : BaseArtResData
    {
        /// <summary>
        /// Private but serialized sprite; every Texture2D path below wraps the texture in a new
        /// Sprite before storing it.
        /// </summary>
        [SerializeField]
        private Sprite m_Sprite;


        public UIImageData()
            : base()
        {

        }

        /// <summary>
        /// Image素材的初始化
        /// </summary>
        /// <param name="image">所使用的Image素材</param>
        public UIImageData(Texture2D image)
        {
            // The sprite covers the whole texture, from (0,0) to (width,height), with its pivot at
            // Vector2.zero, the bottom-left corner. image must not be null because its size is
            // read.
            this.m_Sprite = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), Vector2.zero);
        }

        /// <summary>
        /// Image素材的初始化
        /// </summary>
        /// <param name="image">所使用的Image素材</param>
        public UIImageData(Sprite image)
        {
            this.m_Sprite = image;
        }

        public UIImageData(string imageName)
        {
            resName = imageName;
        }

        public UIImageData(string imageName, Texture2D image)
        {
            this.resName = imageName;
            // Builds the same full-texture sprite with a bottom-left pivot as the Texture2D-only
            // constructor.
            this.m_Sprite = Sprite.Create(image, new Rect(0.0f,0.0f,image.width,image.height), Vector2.zero);
        }

        public UIImageData(string imageName, Sprite image)
        {
            this.resName = imageName;
            this.m_Sprite = image;
        }


        /// <summary>
        /// 获取Sprite格式的Image
        /// </summary>
        /// <returns>返回Sprite格式的Image</returns>
        public Sprite GetImage()
        {
            return m_Sprite;
        }

        /// <summary>
        /// 获取贴图格式的Image
        /// </summary>
        /// <returns>返回贴图格式的Image</returns>
        public Texture2D GetTexture()
        {
            // Gives the texture behind the stored sprite, so a sprite built here from a Texture2D
            // returns that same texture; m_Sprite must be set first.
            return m_Sprite.texture;
        }


        /// <summary>
        /// 设置贴图
        /// </summary>
        /// <param name="image">贴图</param>
        public void SetImage(Texture2D image)
        {
            // Each call creates a new Sprite over the whole texture, replacing the stored one
            // rather than editing it.
            this.m_Sprite = Sprite.Create(image, new Rect(0.0f,0.0f,image.width,image.height), Vector2.zero);
        }

        /// <summary>
        /// 设置Sprite
        /// </summary>
        /// <param name="image">贴图</param>
        public void SetImage(Sprite image)
        {
            this.m_Sprite = image;
        }


    }

    /// <summary>
    /// 特效数据的基本拥有者
    /// </summary>
    [System.Serializable]
    public class EffectData : BaseArtResData
    {
        /// <summary>
        /// Serialized reference to a BaseEffData asset; GetResName treats its name as the real
        /// resource name when it is set.
        /// </summary>
        [SerializeField]
        private BaseEffData effData;
        
        //----------------------------------------

        public EffectData()
            :base()
        {

        }

        /// <summary>
        /// 特效载体的初始化
        /// </summary>
        /// <param name="effDataName">所使用的特效数据名称</param>
        public EffectData(string effDataName)
        {
            this.resName = effDataName;
        }

        /// <summary>
        /// 特效载体的初始化
        /// </summary>
        /// <param name="effData">所使用的特效载体</param>
        public EffectData(BaseEffData effData)
        {
            // effData must not be null, because its name is read on the next line to fill resName
            // so that IsResNull and GetResName agree from the start.
            this.effData = effData;
            this.resName = effData.name;
        }


        /// <summary>
        /// 获取特效数据的名称
        /// </summary>
        /// <returns>特效数据名称</returns>
        public string GetResName()
        {
            // effData is the source of truth for the name; resName is overwritten to match
            // whenever it drifts. Without effData, as after the name-only constructor, resName is
            // returned as stored.
            if (this.effData != null && this.resName != this.effData.name)
            { 
                this.resName = this.effData.name;
            }

             return this.resName;
        }

        
    }

    /// <summary>
    /// 特效
    /// </summary>
    public class AnimEffData : BaseEffData
    {
        /// <summary>
        /// Path, relative to the actor passed to Init, of the child that receives the AnimEffect
        /// and the Animator.
        /// </summary>
        public string m_AnimObjPath;
        public RuntimeAnimatorController m_AnimatorCtrl;

        public AnimEffData()
        {
            
        }

        public override BaseEffect Init(Transform actorTrans)
        {
            base.Init(actorTrans);

            // FindChild resolves the path below actorTrans; the components are added to whatever
            // it returns, so m_AnimObjPath must name an existing child.
            Transform targetTrans = actorTrans.FindChild(m_AnimObjPath);
            
            
            AnimEffect temp = targetTrans.gameObject.AddComponent<AnimEffect>();
            // The Animator is added to the same GameObject as the AnimEffect and given this
            // asset's controller before the effect's Init runs.
            temp.gameObject.AddComponent<Animator>().runtimeAnimatorController = this.m_AnimatorCtrl;
            temp.m_AutoClose = this.m_AutoClose;
            // Settings are copied before Init so the component already holds them when it starts.
            temp.Init();

            return temp;
        }

    }

    /// <summary>
    /// 特效数据
    /// </summary>
    public class BaseEffData : ScriptableObject
    {
        /// <summary>
        /// 不使用时的处理方式
        /// </summary>
        public bool m_AutoClose;
        /// <summary>
        /// Public and serialized, but hidden from the Inspector.
        /// </summary>
        [HideInInspector]
        public BaseEffect m_Eff;

        public BaseEffData() { }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual BaseEffect Init(Transform actorTrans)
        {
            // The base builds no effect and returns null; each override shown here calls it first
            // and ignores its result.
            return null;
        }
    }

    /// <summary>
    /// 材质球交换类数据
    /// </summary>
    public class ChangeMatEffData : BaseEffData
    { 
        /// <summary>
        /// Material handed to the ChangeMatEffect added at m_ChangeMatObjPAth.
        /// </summary>
        public Material m_TargetMat;
        public string m_ChangeMatObjPAth;

       

        public ChangeMatEffData() { }


        /// <summary>
        /// 初始化
        /// </summary>
        public override BaseEffect Init(Transform actorTrans)
        {
            base.Init(actorTrans); 
            // The component is added to whatever this path resolves to under the actor, so the
            // path must name an existing child.
            Transform targetTrans = actorTrans.FindChild(m_ChangeMatObjPAth);


            ChangeMatEffect temp = targetTrans.gameObject.AddComponent<ChangeMatEffect>();
            temp.m_AutoClose = m_AutoClose;
            temp.m_TargetMat = this.m_TargetMat;
            temp.Init();

            return temp;
        }
    }

    /// <summary>
    /// 颜色差特效数据
    /// </summary>
    public class ColorSwipeEffData:BaseEffData
    { 
        public Color m_Color0;
        public Color m_Color1;
        /// <summary>
        /// Defaults to a straight ramp from (0,0) to (1,1), so the curve gives 0.5 at time 0.5.
        /// </summary>
        public AnimationCurve m_AC = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        public UITweener.Style m_LoopStyle;
        public float m_Duration ;
        public string m_ColorSwipeObjPath;

        public ColorSwipeEffData() { }
        /// <summary>
        /// 初始化
        /// </summary>
        public override BaseEffect Init(Transform actorTrans)
        {
            base.Init(actorTrans);
            Transform targetTrans = actorTrans.FindChild(m_ColorSwipeObjPath);

            // All colour and timing settings are copied onto the new component before its Init is
            // called.
            ColorSwiperEffect temp = targetTrans.gameObject.AddComponent<ColorSwiperEffect>();
            temp.m_AutoClose = m_AutoClose;
            temp.m_Color0 = m_Color0;
            temp.m_Color1 = m_Color1;
            temp.m_AC = m_AC;
            temp.m_LoopStyle = m_LoopStyle;
            temp.m_Duration = m_Duration;
            temp.Init();

            return temp;
        }
    }
    
    /// <summary>
    /// 特效数据,预设物模式
    /// </summary>
    public class ParticleEffData:BaseEffData
    {
        public GameObject m_ParticlePrefab;
        public string m_ParentPath;
        public ParticleEffData() { }

        /// <summary>
        /// 初始化
        /// </summary>
        public override BaseEffect Init(Transform actorTrans)
        {
            base.Init(actorTrans);

             Transform parentTrans;

            // An empty path falls back to a child named EffectPlayer, so an actor that uses the
            // default must have that child.
            if (string.IsNullOrEmpty(m_ParentPath))
	        {
                 parentTrans = actorTrans.FindChild("EffectPlayer");
	        }
            else
            {
                 parentTrans = actorTrans.FindChild(m_ParentPath);
            }
             


            // Each Init call creates a new instance of the prefab, so repeated calls add more
            // instances.
            GameObject GO = GameObject.Instantiate(m_ParticlePrefab);
            // By default SetParent keeps the world position. The three assignments below then
            // overwrite the local values, so the instance sits under parentTrans where the
            // prefab's own local transform puts it: a prefab at local (0,1,0) ends up one unit
            // along parentTrans's local y axis.
            GO.transform.SetParent(parentTrans);

          

           // The ParticleEffect goes on the new instance, not on an existing child of the actor.
           ParticleEffect temp = GO.AddComponent<ParticleEffect>();
            
            temp.m_AutoClose = m_AutoClose;

            GO.transform.localPosition = m_ParticlePrefab.transform.localPosition;
            GO.transform.localEulerAngles = m_ParticlePrefab.transform.localEulerAngles;
            GO.transform.localScale = m_ParticlePrefab.transform.localScale;
            temp.Init();

            return temp;
        }
    }


    public class TextureChangeEffData : BaseEffData
    {
        
        /// <summary>
        /// Starts with two empty slots.
        /// </summary>
        public Texture[] m_Textures = new Texture[2];
        public int m_DefultTexIndex = 0;
        public float m_Duration;
        public float m_MaxProgress = 1.0f;
        public bool m_IsLoop = false;
        public string m_TexChangeObjPath;

        public TextureChangeEffData() { }

        /// <summary>
        /// 初始化
        /// </summary>
        public override BaseEffect Init(Transform actorTrans)
        {
            base.Init(actorTrans);
            Transform targetTrans = actorTrans.FindChild(m_TexChangeObjPath);

            // Index, duration, progress limit, texture array and loop flag are all copied across
            // before the component's Init.
            TextureChangerEffect temp = targetTrans.gameObject.AddComponent<TextureChangerEffect>();
            temp.m_AutoClose = m_AutoClose;
            temp.m_DefultTexIndex = this.m_DefultTexIndex;
            temp.m_Duration = this.m_Duration;
            temp.m_MaxProgress = this.m_MaxProgress;
            temp.m_Textures = this.m_Textures;
            temp.m_IsLoop = this.m_IsLoop;

            temp.Init();

            return temp;
        }
    }

    public class ToggleAbleEffData : BaseEffData
    { 
        public ToggleDisAbleEffect.AbleType m_AbleType;
        public string m_ToggleObjPath;
        public ToggleAbleEffData() { }

        /// <summary>
        /// 初始化
        /// </summary>
        public override BaseEffect Init(Transform actorTrans)
        {
            base.Init(actorTrans);
            Transform targetTrans = actorTrans.FindChild(m_ToggleObjPath);


            ToggleDisAbleEffect temp = targetTrans.gameObject.AddComponent<ToggleDisAbleEffect>(); 
             
            temp.m_AbleType = this.m_AbleType;
            // Always false for this effect, whatever m_AutoClose holds on the asset.
            temp.m_AutoClose = false;
             
 
            temp.Init();

            return temp;
        }
    }
}
