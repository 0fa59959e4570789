/*
 * Copies rotation, position and, through InitModelTransformRotAndScale, scale from the object's
 * SetModelTransform onto its local transform and remembers that position. When islookTransformPos
 * is set, LateUpdate re-applies the position every frame until StopUpdateModelTransformPos clears
 * the flag.
 */
using UnityEngine;

/// <summary>
/// 体验模式下的模型摆放：把 SetModelTransform 的值应用到模型上；
/// 看向目标位置时，模型每帧保持在保存的位置上
/// </summary>
public class FourDExperienceModelControl : MonoBehaviour
{
    public bool islookTransformPos;     //是否保持在目标位置
    public Vector3 GetPos;              //保存的目标位置

    private bool m_IsUpdatePos;

    /// <summary>
    /// 停止更新模型位置，等待新的摆放
    /// </summary>
    public void StopUpdateModelTransformPos()
    {
        m_IsUpdatePos = false;
    }

    public void InitModelTransformRotAndScale()
    {
        InitModelTransformRot();
        transform.localScale = GetComponent<SetModelTransform>().scale;
    }

    public void InitModelTransformRot()
    {
        SetModelTransform setModelTransform = GetComponent<SetModelTransform>();
        transform.localEulerAngles = setModelTransform.rot;
        transform.localPosition = setModelTransform.pos;
        GetPos = setModelTransform.pos;
        m_IsUpdatePos = islookTransformPos;
    }

    void LateUpdate()
    {
        if (m_IsUpdatePos)
        {
            // LateUpdate runs after all Update calls, so any movement other scripts make during
            // the frame is overwritten with GetPos.
            transform.localPosition = GetPos;
        }
    }
}
