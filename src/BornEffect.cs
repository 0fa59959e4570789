/*
 * ScriptableObject asset holding a time value, an actor animation clip with its delay, an effect
 * object and a sound delay.
 */
using UnityEngine;

public class BornEffect : ScriptableObject
{
    public float bornTime;

    public AnimationClip m_ActorAnim;
    public float m_ActorAnimDelyTime;

    public GameObject m_EffectObj;

    public float m_SoundDelyTime;
}
