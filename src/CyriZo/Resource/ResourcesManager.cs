/*
 * Downloads a model bundle and per-clip art assets over WWW and hands them to a BaseActor.
 * LoadNetworkResources fires the start-load listeners, runs LoadModelEffect and LoadArtAssets side
 * by side, waits for both and then fires the end-load listeners. The model path instantiates the
 * model and then its effects. The art path fetches the BGM alongside each clip's audio, sound and
 * UI images in sequence, then gives each clip's data to the actor keyed by clip name. Awake stores
 * the instance in _Instance, so the last one awakened wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyriZo.Data;
using CyriZo.Player;
using UnityEngine.Events;
using Common;
using System;
using CyriZo;

namespace CyriZo.Resource
{
    public class ResourcesManager : MonoBehaviour
    {
        private const string m_ModelEffBundleName = "modeleffect.unity3d";

        /// <summary>
        /// Null until an instance has run Awake.
        /// </summary>
        public static ResourcesManager _Instance;

        /// <summary>
        /// Asset names looked up inside the model bundle.
        /// </summary>
        private static readonly string m_ModelName = "Model";
        private static readonly string m_AnimCtrlName = "AnimCtrl";
        private static readonly string m_GroundDataName = "ModelGroundData";
        private static readonly string m_MirrorDataName = "ModelMirrorData";

        private GameObject m_ModelObject;
        private Data_Nml m_CustomData_Nml;
        private UnityEvent m_Event_StartLoad = new UnityEvent();
        private UnityEvent m_Event_EndLoad = new UnityEvent();

        protected ResourcesManager() { }

        public Data_Nml Data_Nml { get { return m_CustomData_Nml; } }

        void Awake() { _Instance = this; }

        public void RegisterStartLoadEvents(params UnityAction[] calls)
        {
            // Replaces rather than appends, so only the latest set of listeners runs on the next
            // load.
            m_Event_StartLoad.RemoveAllListeners();
            for (int i = 0; i < calls.Length; i++)
                m_Event_StartLoad.AddListener(calls[i]);
        }

        public void RegisterEndLoadEvents(params UnityAction[] calls)
        {
            // Same replace behaviour as the start-load listeners.
            m_Event_EndLoad.RemoveAllListeners();
            for (int i = 0; i < calls.Length; i++)
                m_Event_EndLoad.AddListener(calls[i]);
        }

        public IEnumerator LoadNetworkResources<T>(string modelEffUrl, string CustomResUrl, Data_Nml customData, BaseActor actor) where T : BaseAvatar
        {
            yield return new WaitForEndOfFrame();

            Debug.Log("Start Load Asset at Time: " + Time.realtimeSinceStartup);

            m_Event_StartLoad.Invoke();

            Dictionary<string, List<WordTag>> wordTagDic = new Dictionary<string, List<WordTag>>();
            // Builds word tags keyed by clip name from the first animClipNum entries. A repeated
            // clip name makes Dictionary.Add throw, and so does an animClipNum above the list
            // count.
            for (int i = 0; i < customData.animClipNum; i++)
                wordTagDic.Add(customData.animClipInfoDatas[i].animClipName, customData.animClipInfoDatas[i].wordTags);

            // Both coroutines start before either is awaited, so the model and art downloads
            // overlap. Yielding each Coroutine then waits until it has finished.
            Coroutine modelEffYield = StartCoroutine(LoadModelEffect<T>(modelEffUrl, m_ModelEffBundleName, actor, wordTagDic));
            Coroutine artAssetsYield = StartCoroutine(LoadArtAssets(actor, customData, CustomResUrl));

            yield return modelEffYield;
            yield return artAssetsYield;
            Debug.Log("End Load Assets at Time: " + Time.realtimeSinceStartup);

            m_Event_EndLoad.Invoke();
        }

        private IEnumerator LoadModelEffect<T>(string url, string modelEffBundleName, BaseActor actor, Dictionary<string, List<WordTag>> wordTags) where T : BaseAvatar
        {
            MDLog.Log("====LoadModelEffect====11111");

            // The bundle URL is the base URL plus "/" and the bundle file name.
            WWW www = new WWW(url + @"/" + modelEffBundleName);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                AssetBundle assetBd = www.assetBundle;
                // When the download cannot be read as a bundle directly, its bytes are XORed back
                // through DeEnCodeAssetBD and the bundle is built from memory.
                if (assetBd == null)
                {
                    byte[] bytes = www.bytes;
                    CommonHelper.DeEnCodeAssetBD(ref bytes);
                    AssetBundleCreateRequest assetBdRequest = AssetBundle.CreateFromMemory(bytes);
                    yield return assetBdRequest;
                    assetBd = assetBdRequest.assetBundle;
                }

                GameObject modelPrefab = assetBd.LoadAsset<GameObject>(m_ModelName);
                RuntimeAnimatorController animCtrl = assetBd.LoadAsset<RuntimeAnimatorController>(m_AnimCtrlName);
                ModelGroundData groundData = assetBd.LoadAsset<ModelGroundData>(m_GroundDataName);
                ModelMirrorData mirrorData = assetBd.LoadAsset<ModelMirrorData>(m_MirrorDataName);
                // A bundle without mirror data gets an empty one, so InitModel receives an empty
                // array.
                if (mirrorData == null)
                {
                    mirrorData = new ModelMirrorData();
                }
                // Collects every BaseEffData asset in the bundle, casting each element through
                // ObjtoType.
                BaseEffData[] effDatas = Array.ConvertAll<UnityEngine.Object, BaseEffData>(assetBd.LoadAllAssets(typeof(BaseEffData)), ObjtoType<BaseEffData>);
                // The model has to come first, because InitEffect loops until the avatar exists.
                yield return StartCoroutine(actor.InitModel<T>(modelPrefab, animCtrl, groundData.m_ModelGroundObjs, wordTags, mirrorData.m_ModelMirrorObjs));
                yield return StartCoroutine(actor.InitEffect(effDatas));

                // Unload(false) releases the bundle but keeps the already loaded assets alive for
                // the actor.
                assetBd.Unload(false);
                www.Dispose();
            }
            else
            {
                Debug.LogError("load Model Error: " + www.error);
                www.Dispose();
            }
        }

        private T ObjtoType<T>(UnityEngine.Object obj) where T : UnityEngine.Object
        {
            return (T)obj;
        }

        protected virtual IEnumerator LoadArtAssets(BaseActor actor, Data_Nml customData, string artResUrl)
        {
            // The BGM loads in parallel while the clips load one after another, and the BGM
            // coroutine is awaited last.
            Coroutine bgmYield = StartCoroutine(LoadBGM(artResUrl + "/BGM", customData.resInfoData, actor));

            for (int i = 0; i < customData.animClipInfoDatas.Count; i++)
            {
                BaseAnimClipInfoData data = customData.animClipInfoDatas[i];
                // Clip URLs take the form artResUrl/ModelArtRes/<clip name>, and each clip's loads
                // finish before the next clip starts.
                yield return StartCoroutine(OnLoadArtAssets(data, artResUrl + "/ModelArtRes/" + data.animClipName, actor));
            }

            yield return bgmYield;
        }

        protected virtual IEnumerator OnLoadArtAssets(BaseAnimClipInfoData animClipInfoData, string url, BaseActor actor)
        {
            for (int i = 0; i < animClipInfoData.audioDatas.Count; i++)
            {
                // Entries flagged by IsResNull are skipped but remain in the list given to the
                // actor.
                if (animClipInfoData.audioDatas[i].IsResNull())
                {
                    Debug.Log("Audio " + i + " is Not Needed in Anim____" + animClipInfoData.animClipName); continue;
                }
                string audioResUrl = url + "/Audio/" + animClipInfoData.audioDatas[i].resName;
                Coroutine audioYield = StartCoroutine(LoadAudio<AudioClipData>(animClipInfoData.audioDatas[i], audioResUrl));
                yield return audioYield;
            }

            for (int i = 0; i < animClipInfoData.soundDatas.Count; i++)
            {
                if (animClipInfoData.soundDatas[i].IsResNull())
                {
                    Debug.Log("Sound " + i + " is Not Needed in Anim____" + animClipInfoData.animClipName); continue;
                }
                string soundResUrl = url + "/Sound/" + animClipInfoData.soundDatas[i].resName;
                Coroutine soundYield = StartCoroutine(LoadSound<AudioClipData>(animClipInfoData.soundDatas[i], soundResUrl));
                yield return soundYield;
            }

            for (int i = 0; i < animClipInfoData.uiImageDatas.Count; i++)
            {
                if (animClipInfoData.uiImageDatas[i].IsResNull())
                {
                    Debug.Log("UIImage " + i + " is Not Needed in Anim____" + animClipInfoData.animClipName); continue;
                }
                string uiImageResUrl = url + "/UIImage/" + animClipInfoData.uiImageDatas[i].resName;
                Coroutine uiImageYield = StartCoroutine(LoadUIImage<UIImageData>(animClipInfoData.uiImageDatas[i], uiImageResUrl));
                yield return uiImageYield;
            }

            // Runs after all of this clip's loads. A failed download only logs, so that entry's
            // clip or image stays unset.
            actor.InitAudios(animClipInfoData.animClipName, animClipInfoData.audioDatas);
            actor.InitSounds(animClipInfoData.animClipName, animClipInfoData.soundDatas);
            actor.InitUIImages(animClipInfoData.animClipName, animClipInfoData.uiImageDatas);
            actor.InitEffectDatas(animClipInfoData.animClipName, animClipInfoData.effectDatas);
        }

        protected IEnumerator LoadAudio<T>(T data, string url) where T : AudioClipData
        {
            // A URL ending in "/" comes from an empty resource name, so the coroutine waits one
            // frame and loads nothing.
            if (url.EndsWith("/")) yield return null;
            else
            {
                WWW www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                    Debug.LogError("Load Audio Error: " + www.error);
                else
                    data.SetClip(www.audioClip);
                www.Dispose();
            }
        }

        protected IEnumerator LoadSound<T>(T data, string url) where T : AudioClipData
        {
            if(url.EndsWith("/")) yield return null;
            else
            {
                WWW www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                    Debug.LogError("Load Sound Error: " + www.error);
                else
                    data.SetClip(www.audioClip);
                www.Dispose();
            }
        }

        protected IEnumerator LoadUIImage<T>(T data, string url) where T : UIImageData
        {
            if(url.EndsWith("/")) yield return null;
            else
            {
                WWW www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("Load UIImage Error: " + www.error);
                }
                else
                {
                    data.SetImage(www.texture);
                }
                www.Dispose();
            }
        }

        protected IEnumerator LoadBGM(string url, ResInfoData resInfoData, BaseActor actor)
        {
            // With no BGM name, one frame passes and the actor's BGM is left as it is.
            if(string.IsNullOrEmpty(resInfoData.bgmName)) { yield return null; }
            else
            {
                WWW www = new WWW(url + "/" + resInfoData.bgmName);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("Loading BGM Error: " + www.error);
                }
                else
                {
                    AudioClip bgmClip = www.audioClip;
                    // The clip is stored on resInfoData and started at once through InitBGM.
                    resInfoData.SetBGM(bgmClip);
                    actor.InitBGM(bgmClip); //加载完bgm
                }
                www.Dispose();
            }
        }
    }
}
