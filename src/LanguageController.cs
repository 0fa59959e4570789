/*
 * A lazily created single instance that reports whether the device's system language is English.
 */
using UnityEngine;

/// <summary>
/// 语言控制
/// </summary>
public class LanguageController
{
    private static LanguageController s_Instant;

    public static LanguageController Instant()
    {
        if (s_Instant == null)
        {
            s_Instant = new LanguageController();
        }
        return s_Instant;
    }

    /// <summary>
    /// 系统语言为英文时需要切换为英文
    /// </summary>
    public bool isNeedChangeEnglish()
    {
        // Only SystemLanguage.English counts; any other value, including Unknown, gives false.
        return Application.systemLanguage == SystemLanguage.English;
    }
}
