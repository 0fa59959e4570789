/*
 * Stores the gesture mode number that switchGestureMode sets; it has no other effect.
 */
using UnityEngine;

/// <summary>
/// AR陀螺仪模式下的手势控制
/// </summary>
public class GestureControlForARGyro : MonoBehaviour
{
    public int m_GestureMode;       //手势模式

    public void switchGestureMode(int mode)
    {
        m_GestureMode = mode;
    }
}
