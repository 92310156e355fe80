/*
 * Stand-alone extension helpers: reflection member typing, NGUI panel positioning and fading,
 * recursive child search and string truncation. Fade is an iterator and only runs when a
 * MonoBehaviour starts it as a coroutine.
 */
using System;
using System.Collections;
using System.Reflection;
using Object = UnityEngine.Object;
using UnityEngine;

// Extensions must be in a non-nested static class.
public static class Extensions
{
    #region Miscellaneous

    // Return field or property type.
    public static Type GetPropertyOrFieldType(this MemberInfo memberInfo)
    {
        // Properties are tried first, then fields; any other member kind gives null.
        PropertyInfo propertyInfo = memberInfo as PropertyInfo;
        if (propertyInfo != null)
        {
            return propertyInfo.PropertyType;
        }

        FieldInfo fieldInfo = memberInfo as FieldInfo;
        return fieldInfo != null ? fieldInfo.FieldType : null;
    }

    #endregion

    #region UIPanel

    /// <summary>
    /// Moving the panel by -position while the clip offset moves by +position keeps the clip window
    /// in place; (100, 50) gives a local position of (-100, -50, 0).
    /// </summary>
    public static void TeleportToPosition(this UIPanel panel, Vector3 position)
    {
        panel.transform.localPosition = new Vector3(-position.x, -position.y, 0);
        panel.clipOffset = new Vector2(position.x, position.y);
    }

    public static IEnumerator Fade(this UIPanel panel, float targetAlpha, float time)
    {
        if (time < 0.016f)
        {
            panel.alpha = targetAlpha;
            yield break;
        }

        float endTime = Time.time + time;

        float alphaStart = panel.alpha;
        float alphaEnd = Mathf.Clamp01(targetAlpha);

        while (Time.time < endTime)
        {
            // Elapsed fraction: with time 0.5 and endTime 10.5, Time.time 10.25 gives 1 - 0.25 /
            // 0.5 = 0.5.
            float tweenValue = 1 - ((endTime - Time.time) / time);

            panel.alpha = Mathf.Lerp(alphaStart, alphaEnd, tweenValue);

            yield return false;
        }

        panel.alpha = targetAlpha;
    }

    #endregion

    #region Transform

    /// <summary>
    /// Depth-first: a child's name is checked before its descendants, and the first case-sensitive
    /// match wins; returns null if none matches.
    /// </summary>
    public static Transform FindChildSubstringMatch(this Transform transform, string substring)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            if (child.name.Contains(substring))
            {
                return child;
            }
            if (child.childCount > 0)
            {
                Transform result = child.FindChildSubstringMatch(substring);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    #endregion

    #region Strings

    public static string Truncate(this string value, int maxLength)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        // Null or empty input comes back unchanged.
        return value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }

    #endregion
}
