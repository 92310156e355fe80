/*
 * Reflects over a UI behaviour's fields and properties marked with InjectLinkage, resolves each
 * attribute to a GameObject or component under the behaviour's transform, and assigns the result;
 * WidgetBase.Awake calls this. Several attributes on one member are sorted by Ordinal into a
 * List<T>. A query string is a '/'-separated list of names, each matched depth-first below the
 * previous match. The static scratch array is shared by every call, so each call starts by
 * clearing it. The other helpers read the UI root's fixed size, toggle buttons and scroll views,
 * map game modes to icons and localized text, and reset button animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// Useful utilities for UI
public static class UIUtil
{
    /// <summary>
    /// Null entries sort after all non-null ones, and attributes are ordered by ascending Ordinal;
    /// for ordinals 2 and 0 it returns 2, so the ordinal-0 linkage comes first.
    /// </summary>
    private static Comparison<InjectLinkage> AscendingOrdinalComparator = (a, b) =>
    {
        if (null == a && null != b)
        {
            return 1;
        }

        if (null != a && null == b)
        {
            return -1;
        }

        if (null == a && null == b)
        {
            return 0;
        }

        return a.Ordinal - b.Ordinal;
    };

    /// <summary>
    /// Scratch buffer for one member's InjectLinkage attributes; a member with more than ten
    /// linkages would index past its end and throw.
    /// </summary>
    private static readonly InjectLinkage[] _linkageWorkCache = new InjectLinkage[10];

    #region UICanvas Injector

    public static void InjectLinkages(MonoBehaviour instance)
    {
        // Empty the cache
        for (var i = 0; i < _linkageWorkCache.Length; i++)
        {
            _linkageWorkCache[i] = null;
        }

        // Setting linkages
        var type = instance.GetType();
        // Returns instance members of every visibility; only fields and properties can carry
        // InjectLinkage, so other members end with zero linkages and are skipped.
        var members = type.GetMembers(
            BindingFlags.Instance |
            BindingFlags.NonPublic |
            BindingFlags.Public);

        for (int i = 0, num = members.Length; i < num; ++i)
        {
            var memberAttributes = Attribute.GetCustomAttributes(members[i]);
            var linkageCount = 0;
            for (var j = 0; j < memberAttributes.Length; ++j) //Must use for to iterate over the result
            {
                // This is an exact type check, so attributes derived from InjectLinkage are not
                // collected.
                if (memberAttributes[j].GetType() != typeof(InjectLinkage))
                {
                    continue;
                }

                _linkageWorkCache[linkageCount] = memberAttributes[j] as InjectLinkage;
                ++linkageCount;
            }
            if (0 == linkageCount)
            {
                continue;
            }

            var memberType = members[i].GetPropertyOrFieldType();
            var itemType = memberType;
            var isList = false;

            // A single linkage is assigned directly to the member; two or more need a List<T>
            // member, whose element type becomes the type to resolve.
            if (linkageCount > 1)
            {
                if (!memberType.IsGenericType || typeof(List<>) != memberType.GetGenericTypeDefinition())
                {
                    throw new Exception(string.Format(
                        "Could not inject into {0}. InjectLinkages can only inject multiple linkages into a List<T>.", memberType)
                    );
                }

                itemType = memberType.GetGenericArguments()[0];

                // Entries left over from earlier members must not be sorted in
                for (var k = linkageCount; k < _linkageWorkCache.Length; ++k)
                {
                    _linkageWorkCache[k] = null;
                }

                // Nulls sort last, so the first linkageCount slots end up in ascending Ordinal
                // order; attributes with ordinals 3, 1 and 2 fill the list in the order 1, 2, 3.
                Array.Sort(_linkageWorkCache, AscendingOrdinalComparator);
                isList = true;
            }

            // Results always go through a List<itemType>, whose Add checks each element's type;
            // for a single linkage only its first element is assigned.
            var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));

            for (var linkageNum = 0; linkageNum < linkageCount; ++linkageNum)
            {
                list.Add(Retrieve(_linkageWorkCache[linkageNum], instance.transform, itemType));
            }

            var linkageObject = isList ? list : list[0];

            var property = members[i] as PropertyInfo;
            if (null == property)
            {
                var field = members[i] as FieldInfo;
                if (null == field)
                {
                    break;
                }

                field.SetValue(instance, linkageObject);
                continue;
            }

            // GetSetMethod(true) also returns a non-public setter, so properties declared with a
            // private set can be injected.
            property.GetSetMethod(true).Invoke(instance, new[] { linkageObject });
        }
    }

    /// <summary>
    /// A null query resolves to the behaviour's own GameObject, which cannot be missing; otherwise
    /// the named descendant is searched for.
    /// </summary>
    private static object Retrieve(InjectLinkage attribute, Transform transform, Type type)
    {
        GameObject linkageGO;
        if (null == attribute.QueryString)
        {
            linkageGO = transform.gameObject;
        }
        else
        {
            linkageGO = GetGameObject(attribute.QueryString, transform);
        }

        if (null == linkageGO)
        {
            // When the lookup failed, the member is left null instead of throwing.
            if (attribute.IgnoreIfNotFound)
            {
                return null;
            }

            throw new Exception(string.Format(
                "Could not inject linkage into {0} for GameObject query : {1}",
                transform.gameObject.name,
                attribute.QueryString));
        }

        // GameObject members receive the object itself; any other type is taken as a component and
        // is added to the object when it has none.
        if (typeof(GameObject) == type)
        {
            return linkageGO;
        }

        var component = linkageGO.GetComponent(type);
        return component != null ? component : linkageGO.AddComponent(type);
    }

    #endregion

    #region Linkage Utils

    /// <summary>
    /// Unlike the injection lookup, Transform.Find follows the path through direct children only;
    /// null is returned when any step is missing or the component is absent.
    /// </summary>
    public static T GetComponentOnGameObject<T>(string gameObjectQuery, Transform parent) where T : MonoBehaviour
    {
        Transform t = parent.Find(gameObjectQuery);
        return null != t ? t.GetComponent<T>() : null;
    }

    /// <summary>
    /// This is the same lookup as above, but it adds the component when the found object lacks it;
    /// the result is null only when the path is not found.
    /// </summary>
    public static T GetOrAddComponentOnGameObject<T>(string gameObjectQuery, Transform parent) where T : MonoBehaviour
    {
        Transform t = parent.Find(gameObjectQuery);
        if (null != t)
        {
            T component = t.gameObject.GetComponent<T>();
            if (null == component)
            {
                component = t.gameObject.AddComponent<T>();
            }

            return component;
        }

        return null;
    }

    public static string ToFormattedString(int number)
    {
        // The N0 format adds group separators and no decimals in the current culture, so 1234567
        // becomes 1,234,567 under en-US.
        return number.ToString("N0");
    }

    public static float GetFixedUiHeight()
    {
        // The result is 0 when the root object or its UIRoot component is missing.
        var uiRoot = GameObject.Find("Game UI Root") != null ? GameObject.Find("Game UI Root").GetComponent<UIRoot>() : null;

        return uiRoot == null ? 0 : uiRoot.manualHeight;
    }

    public static float GetFixedUiWidth()
    {
        var scaleUIRootByWidth = GameObject.Find("Game UI Root") != null ? GameObject.Find("Game UI Root").GetComponent<ScaleUIRootByWidth>() : null;

        return scaleUIRootByWidth == null ? 0 : scaleUIRootByWidth.TargetWidth;
    }

    public static float GetWidthAspectRatioScalar()
    {
        // Divides the root's fixed height by the screen's pixel height, so 1080 over 2160 gives
        // 0.5; a missing root gives 0.
        return GetFixedUiHeight()/Screen.height;
    }

    public static void SetInteractiveUiElementsEnabled(GameObject rootGameObject, bool enabled)
    {
        // Without includeInactive, only components on active objects are toggled.
        var buttons = rootGameObject.GetComponentsInChildren<UIButton>();
        foreach (var button in buttons)
        {
            button.isEnabled = enabled;
        }
        var scrollviews = rootGameObject.GetComponentsInChildren<UIScrollView>();
        foreach (var scrollview in scrollviews)
        {
            scrollview.enabled = enabled;
        }
    }

    public static void SetSpriteBasedOnGameMode(Game.Mode gameMode, UISprite sprite)
    {
        // Modes that are not listed leave the sprite's current name unchanged.
        switch (gameMode)
        {
            case Game.Mode.Excavation:
                sprite.spriteName = "Icon_Goal_01"; break;
            case Game.Mode.MonsterMatch:
                sprite.spriteName = "Icon_Goal_02"; break;
            case Game.Mode.TreasureRaid:
                sprite.spriteName = "Icon_Goal_03"; break;
            case Game.Mode.GuildChallenge:
                sprite.spriteName = "Icon_Goal_04"; break;
            case Game.Mode.TreasureDrop:
                sprite.spriteName = "Icon_Goal_05"; break;
            case Game.Mode.StatueCollection:
                sprite.spriteName = "Icon_Goal_06"; break;
        }
    }

    public static string GetGameModeName(Game.Mode gameMode)
    {
        // Modes without a case, such as Excavation, yield an empty string.
        switch (gameMode)
        {
            case Game.Mode.MonsterMatch:
                return Localization.Get("TXTID_GAMEMODE_MONSTER_MATCH_TITLE");
            case Game.Mode.TreasureRaid:
                return Localization.Get("TXTID_GAMEMODE_TREASURE_RAID_TITLE");
            case Game.Mode.GuildChallenge:
                return Localization.Get("TXTID_GAMEMODE_GUILD_CHALLENGE_TITLE");
            case Game.Mode.TreasureDrop:
                return Localization.Get("TXTID_GAMEMODE_TREASURE_DROP_TITLE");
            case Game.Mode.StatueCollection:
                return Localization.Get("TXTID_GAMEMODE_STATUE_COLLECTION_TITLE");
            default:
                return string.Empty;
        }
    }

    public static string GetGameModeDescription(Game.Mode gameMode)
    {
        switch (gameMode)
        {
            case Game.Mode.MonsterMatch:
                return Localization.Get("TXTID_GAMEMODE_MONSTER_MATCH_DESC");
            case Game.Mode.TreasureRaid:
                return Localization.Get("TXTID_GAMEMODE_TREASURE_RAID_DESC");
            case Game.Mode.GuildChallenge:
                return Localization.Get("TXTID_GAMEMODE_GUILD_CHALLENGE_DESC");
            case Game.Mode.TreasureDrop:
                return Localization.Get("TXTID_GAMEMODE_TREASURE_DROP_DESC");
            case Game.Mode.StatueCollection:
                return Localization.Get("TXTID_GAMEMODE_STATUE_COLLECTION_DESC");
            default:
                return string.Empty;
        }
    }

    public static void FixButtonAnimationState(GameObject root)
    {
        // Inactive children are included, so a widget about to be shown is reset as well: each
        // animation is stopped and its scale restored to one.
        var animations = root.GetComponentsInChildren<UIPlayAnimation>(true);
            
        foreach (var anim in animations)
        {
            anim.animation.Stop();
            anim.transform.localScale = Vector3.one;
        }
    }

    private static GameObject GetGameObject(string queryString, Transform transform)
    {
        // Each name is searched among all descendants of the previous match, not only its direct
        // children; "Panel/OK" finds the first Panel anywhere below, then the first OK below that.
        var names = queryString.Split(new [] { '/' });
        foreach (var name in names)
        {
            transform = GetGameObjectRecursively(name, transform);

            if (null == transform)
            {
                return null;
            }
        }

        return transform.gameObject;
    }
    /// <summary>
    /// The search is depth-first and checks each child's name before its subtree, so the first
    /// match in hierarchy order wins; the ancestor itself is never compared.
    /// </summary>
    private static Transform GetGameObjectRecursively(string name, Transform ancestor)
    {
        for (var i = 0; i < ancestor.childCount; ++i)
        {
            var child = ancestor.GetChild(i);
            if (child.gameObject.name.Equals(name))
            {
                return child;
            }

            var result = GetGameObjectRecursively(name, child);
            if (null != result)
            {
                return result;
            }
        }

        return null;
    }

    #endregion
}
