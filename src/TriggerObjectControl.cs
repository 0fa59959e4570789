/*
 * Makes a trigger object react once when the object named OperatingObject enters its box collider.
 * On entry it stops the operating object's tracking, sets its behaviour mode by trigger type,
 * optionally turns it to face this object on the yaw axis only, starts a delayed animation and
 * sound, removes this object's line end point and schedules its own destruction. Start has to run
 * first, since it resolves the operating object, the collider and the shared audio source by scene
 * names.
 */
using System.Collections;
using UnityEngine;

public class TriggerObjectControl : MonoBehaviour
{
    private const string Name_OperatingObject = "OperatingObject";
    private OperatingObjectControl m_OperatingObjectControl;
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
        // GameObject.Find returns null when no object has the name, so a missing OperatingObject
        // or TriggerObjectAudio object makes these lookups throw.
        if (m_OperatingObjectControl == null)
        {
            m_OperatingObjectControl = GameObject.Find(Name_OperatingObject).transform.GetComponent<OperatingObjectControl>();
        }

        if (m_BoxCollider == null)
        {
            m_BoxCollider = GetComponent<BoxCollider>();
        }

        if (m_BehaviorAudio_TriggerObject == null)
        {
            // Only looked up when still unassigned at Start, so a source set on the field earlier
            // is kept.
            m_BehaviorAudio_TriggerObject = GameObject.Find("TriggerObjectAudio").transform.FindChild("SoundEffect").GetComponent<AudioSource>();
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Plays clip index after time seconds; with no Animation component or no clips it yields one
    /// frame and plays nothing.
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
    /// Waits first and checks the clips only afterwards; when clips exist it restarts the given
    /// source on clip index with the loop flag.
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
    /// Turns the operating object toward this one but keeps only the new yaw: from euler angles
    /// (10, 0, 5) with the target straight along +x, LookAt gives y 90, and the restored result is
    /// (10, 90, 5).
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
        // Only a collider named exactly OperatingObject reacts; other trigger types fall to the
        // default case and do nothing beyond the log.
        if (collider.name.Equals(Name_OperatingObject))
        {
            switch (m_TriggerObjectType)
            {
                // All three cases run the same steps and differ only in behaviour mode and log
                // text.
                case TriggerObjectType.B0:
                    {
                        m_OperatingObjectControl.isTrackingTriggerObject = false;

                        m_OperatingObjectControl.setCurrentBehaviorMode(BehaviorMode.Animation_B0);
                        LookAtOperation(isNeedLookAtTriggerObject);
                        // Disabling the collider stops later contacts from running the branch
                        // again before destruction.
                        m_BoxCollider.enabled = false;
                        StartCoroutine(playAnimationDelay(0, m_PlayAnimationDelayTime));
                        StartCoroutine(PlaySound(m_BehaviorAudio_TriggerObject, 0, false, m_PlayAudioDelayTime));
                        // Coroutines on this object end when it is destroyed, so a delay longer
                        // than m_DestroySelfTime means that animation or sound never plays.
                        Destroy(gameObject, m_DestroySelfTime);
                        Debug.Log("==B0 Start==" + gameObject.transform.position);
                        m_OperatingObjectControl.removeEndPos(m_LineEndPoint);
                    }
                    break;
                case TriggerObjectType.B1:
                    {
                        m_OperatingObjectControl.isTrackingTriggerObject = false;

                        m_OperatingObjectControl.setCurrentBehaviorMode(BehaviorMode.Animation_B1);
                        LookAtOperation(isNeedLookAtTriggerObject);
                        m_BoxCollider.enabled = false;
                        StartCoroutine(playAnimationDelay(0, m_PlayAnimationDelayTime));
                        StartCoroutine(PlaySound(m_BehaviorAudio_TriggerObject, 0, false, m_PlayAudioDelayTime));
                        Destroy(gameObject, m_DestroySelfTime);
                        Debug.Log("==B1 Start==" + gameObject.transform.position);
                        m_OperatingObjectControl.removeEndPos(m_LineEndPoint);
                    }
                    break;
                case TriggerObjectType.B2:
                    {
                        m_OperatingObjectControl.isTrackingTriggerObject = false;

                        m_OperatingObjectControl.setCurrentBehaviorMode(BehaviorMode.Animation_B2);
                        LookAtOperation(isNeedLookAtTriggerObject);
                        m_BoxCollider.enabled = false;
                        StartCoroutine(playAnimationDelay(0, m_PlayAnimationDelayTime));
                        StartCoroutine(PlaySound(m_BehaviorAudio_TriggerObject, 0, false, m_PlayAudioDelayTime));
                        Destroy(gameObject, m_DestroySelfTime);
                        Debug.Log("==B2 Start==" + gameObject.transform.position);
                        m_OperatingObjectControl.removeEndPos(m_LineEndPoint);
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
