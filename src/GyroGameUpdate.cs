using UnityEngine;

/// <summary>
/// 主相机上的陀螺仪控制
/// </summary>
public class GyroGameUpdate : MonoBehaviour
{
    public bool gyroBool;           //是否使用陀螺仪
}
