/*
 * Makes a trigger object react once when the object named OperatingObject enters its box collider,
 * driving an OperatingObjectControl_V1. On entry it sets that object's behaviour mode by trigger
 * type, optionally turns it to face this object while keeping its pitch and roll, starts a delayed
 * animation and sound, removes this object's line end point and schedules its own destruction.
 * Unlike TriggerObjectControl, it leaves the operating object's tracking flag untouched. Start has
 * to run first, as it resolves the operating object, the collider and the shared audio source by
 * scene names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerObjectControl_V1 : MonoBehaviour
{
    private const string Name_OperatingObject = "OperatingObject";
    private OperatingObjectControl_V1 m_OperatingObjectControl;
    public TriggerObjectType m_TriggerObjectType;
    private BoxCollider m_BoxCollider;
    public float m_DestroySelfTime;

    public AnimationClip[] m_AnimationClips;
    public AudioClip[] m_AudioClips;
    private Animation m_Animation;
    private AudioSource m_BehaviorAudio;

    public float m_PlayAnimationDelayTime;
    public float m_PlayAudioDelayTime;

    [HideInInspector]
    public AudioSource m_BehaviorAudio_TriggerObject;
    [HideInInspector]
    public Vector3 m_LineEndPoint;

    /// <summary>
    /// 是否需要朝向trigger方向
    /// </summary>
    public bool isNeedLookAtTriggerObject = true;

    void Start()
    {
        m_Animation = GetComponent<Animation>();
        // A missing OperatingObject or TriggerObjectAudio object makes Find return null and these
        // lookups throw.
        if (m_OperatingObjectControl == null)
        {
            m_OperatingObjectControl = GameObject.Find(Name_OperatingObject).transform.GetComponent<OperatingObjectControl_V1>();
        }

        if (m_BoxCollider == null)
        {
            m_BoxCollider = GetComponent<BoxCollider>();
        }

        // Looked up only when nothing was assigned to the field before Start.
        if (m_BehaviorAudio_TriggerObject == null)
        {
            m_BehaviorAudio_TriggerObject = GameObject.Find("TriggerObjectAudio").transform.FindChild("SoundEffect").GetComponent<AudioSource>();
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Waits time seconds, then plays clip index by name; without an Animation component or clips
    /// it yields one frame and does nothing.
    /// </summary>
    public IEnumerator playAnimationDelay(int index, float time)
    {
        if (m_Animation != null && m_AnimationClips.Length != 0)
        {
            yield return new WaitForSeconds(time);

            m_Animation.Play(m_AnimationClips[index].name);
        }
        else
        {
            yield return 1;
        }

    }

    /// <summary>
    /// The delay always elapses before the clip check; the source is stopped before its clip and
    /// loop flag change.
    /// </summary>
    public IEnumerator PlaySound(AudioSource audioSource, int index, bool isloop, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (m_AudioClips != null && m_AudioClips.Length != 0)
        {
            audioSource.Stop();
            audioSource.loop = isloop;
            audioSource.clip = m_AudioClips[index];
            audioSource.Play();
        }
    }

    /// <summary>
    /// Keeps the pitch and roll saved before LookAt and takes only the new yaw, so the operating
    /// object turns flat toward this one.
    /// </summary>
    public void LookAtOperation(bool bl)
    {
        if (bl)
        {
            Vector3 angle = m_OperatingObjectControl.gameObject.transform.eulerAngles;
            m_OperatingObjectControl.gameObject.transform.LookAt(gameObject.transform);

            m_OperatingObjectControl.transform.eulerAngles = new Vector3(angle.x, m_OperatingObjectControl.transform.eulerAngles.y, angle.z);
        }
    }

    /// <summary>
    ///  遍历触发物体的情况
    /// </summary>
    /// <param name="collider"></param>
    void OnTriggerEnter(Collider collider)
    {
        Debug.Log("==OnTriggerEnter==");
        // Any other collider name is ignored.
        if (collider.name.Equals(Name_OperatingObject))
        {
            switch (m_TriggerObjectType)
            {
                // The three cases differ only in behaviour mode and log text.
                case TriggerObjectType.B0:
                    {
                        m_OperatingObjectControl.setCurrentBehaviorMode(BehaviorMode.Animation_B0);
                        LookAtOperation(isNeedLookAtTriggerObject);
                        // Turning the collider off makes the branch run once per object.
                        m_BoxCollider.enabled = false;
                        StartCoroutine(playAnimationDelay(0, m_PlayAnimationDelayTime));
                        StartCoroutine(PlaySound(m_BehaviorAudio_TriggerObject, 0, false, m_PlayAudioDelayTime));
                        // Pending coroutines end with the object, so delays must stay below
                        // m_DestroySelfTime for the animation and sound to play.
                        Destroy(gameObject, m_DestroySelfTime);
                        Debug.Log("==B0 Start==");
                        m_OperatingObjectControl.removeEndPos(m_LineEndPoint);
                    }
                    break;
                case TriggerObjectType.B1:
                    {
                        m_OperatingObjectControl.setCurrentBehaviorMode(BehaviorMode.Animation_B1);
                        LookAtOperation(isNeedLookAtTriggerObject);
                        m_BoxCollider.enabled = false;
                        StartCoroutine(playAnimationDelay(0, m_PlayAnimationDelayTime));
                        StartCoroutine(PlaySound(m_BehaviorAudio_TriggerObject, 0, false, m_PlayAudioDelayTime));
                        Destroy(gameObject, m_DestroySelfTime);
                        Debug.Log("==B1 Start==");
                        m_OperatingObjectControl.removeEndPos(m_LineEndPoint);
                    }
                    break;
                case TriggerObjectType.B2:
                    {
                        m_OperatingObjectControl.setCurrentBehaviorMode(BehaviorMode.Animation_B2);
                        LookAtOperation(isNeedLookAtTriggerObject);
                        m_BoxCollider.enabled = false;
                        StartCoroutine(playAnimationDelay(0, m_PlayAnimationDelayTime));
                        StartCoroutine(PlaySound(m_BehaviorAudio_TriggerObject, 0, false, m_PlayAudioDelayTime));
                        Destroy(gameObject, m_DestroySelfTime);
                        Debug.Log("==B2 Start==");
                        m_OperatingObjectControl.removeEndPos(m_LineEndPoint);
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
