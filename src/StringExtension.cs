/*
 * String helpers that split on a whole separator string and convert between absolute project paths
 * and "Assets"-relative paths.
 */
using UnityEngine;

public static class StringExtension {

    public static string[] StrSplit(this string selfStr, string splitStr)
    {
        // Empty entries are kept, so "a,,b" split on "," gives three elements.
        return selfStr.Split(new[] { splitStr }, System.StringSplitOptions.None);
    }

    // パスの置換: 絶対パス ⇒ Assets/
    public static string AbsoluteToAssetsPath(this string self)
    {
        // Backslashes are turned into forward slashes first so the path can match
        // Application.dataPath, which uses forward slashes.
        return self.Replace("\\", "/").Replace(Application.dataPath, "Assets");
    }

    // パスの置換: Assets/ ⇒ 絶対パス
    public static string AssetsToAbsolutePath(this string self)
    {
        // Only a leading "Assets" is replaced.
        return (self.StartsWith("Assets") ? Application.dataPath + self.Substring("Assets".Length) : self).Replace("/", @"\");
    }

}
