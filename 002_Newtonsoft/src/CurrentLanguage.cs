using UnityEngine;

/// <summary>
/// The player's language, by its SystemLanguage name ("English", "ChineseSimplified").
/// </summary>
public static class CurrentLanguage
{
    public static string Language = Application.systemLanguage.ToString();
}
