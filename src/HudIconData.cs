/*
 * Builds a HUD icon definition from a JSON dictionary, filling missing or unreadable fields with
 * defaults that IsValid then rejects. Strings become enums with an Invalid fallback, and start and
 * end times become dates with MaxValue and MinValue fallbacks. One action type is remapped for
 * farm collection resources. IsActive and IsExpired compare the current time with the start and
 * end, allowing one second after End.
 */
using System;
using System.Collections.Generic;


[Obsolete]
public class HudIconData
{
    public HudIconData(Dictionary<string, object> jsonNode)
    {
        Reference = jsonNode.AsString("reference", null);
        IconPath = jsonNode.AsString("icon_path", null);
        IconText = jsonNode.AsString("icon_text", null);
        ResourceReference = jsonNode.AsString("resource_reference", null);
        Active = jsonNode.AsBool("active", false);
        IsOnlineOnly = jsonNode.AsBool("is_online_only", false);
        ShowsTimer = jsonNode.AsBool("shows_timer", false);
        IsTimedByResource = jsonNode.AsBool("is_timed_by_resource", false);

        string iconType = jsonNode.AsString("icon_type", string.Empty);
        // Invalid is passed as the fallback, so an empty or unknown string leaves the type
        // invalid.
        IconType = iconType.ToEnum<HudIconType>(HudIconType.Invalid);

        string resourceType = jsonNode.AsString("resource_type", string.Empty);
        ResourceType = resourceType.ToEnum<HudResourceType>(HudResourceType.Invalid);

        string actionType = jsonNode.AsString("hud_action", string.Empty);
        ActionType = actionType.ToEnum<HudActionType>(HudActionType.Invalid);
        
        // HACK: Renames the "HudActionType" to ensure backward compatibility with old servers
        if (ResourceType == HudResourceType.FarmCollectionEvent && ActionType == HudActionType.ShowCollection)
        {
            ActionType = HudActionType.ShowFarmCollection;
        }

        string animTrigger = jsonNode.AsString("anim_trigger", string.Empty);
        AnimTrigger = animTrigger.ToEnum<HudAnimTrigger>(HudAnimTrigger.Invalid);

        string start = jsonNode.AsString("start", string.Empty);
        // The fallbacks are deliberate extremes: a start of MaxValue and an end of MinValue are
        // what IsValid detects as missing, and either also keeps IsActive false.
        Start = BingoPop.Get().m_time.StringToDateTime(start, DateTime.MaxValue);

        string end = jsonNode.AsString("end", string.Empty);
        End = BingoPop.Get().m_time.StringToDateTime(end, DateTime.MinValue);

        // Missing sort order defaults to int.MaxValue.
        SortOrder = jsonNode.AsInt("sort_order", int.MaxValue);
    }

    public string Reference { get; private set; }

    public HudIconType IconType { get; private set; }

    public string IconPath { get; private set; }

    public string IconText { get; private set; }

    public HudAnimTrigger AnimTrigger { get; private set; }

    public string ResourceReference { get; private set; }

    public bool Active { get; private set; }

    public bool IsOnlineOnly { get; private set; }

    public bool ShowsTimer { get; private set; }

    public bool IsTimedByResource { get; private set; }

    public HudResourceType ResourceType { get; private set; }

    public HudActionType ActionType { get; private set; }

    public DateTime Start { get; private set; }

    public DateTime End { get; private set; }

    public int SortOrder { get; private set; }

    public bool IsActive()
    {
        DateTime now = BingoPop.Get().m_time.UtcNow();
        // Needs now within Start to End plus one second, and the Active flag. For example, an icon
        // ending at 12:00:00 is still active at 12:00:01.
        bool isActive = now >= Start && now <= End.AddSeconds(1) && Active;
        return isActive;
    }

    public bool IsExpired()
    {
        DateTime now = BingoPop.Get().m_time.UtcNow();
        bool isExpired = now < Start || now >= End.AddSeconds(1) || ! Active;
        return isExpired;
    }

    public bool IsValid()
    {
        bool isReferenceValid = ! string.IsNullOrEmpty(Reference);
        bool isActionValid = ActionType != HudActionType.Invalid;
        bool isIconTypeValid = IconType != HudIconType.Invalid;
        bool isIconPathValid = ! string.IsNullOrEmpty(IconPath);
        bool isResourceTypeValid = ResourceType != HudResourceType.Invalid;
        // A resource reference is required unless the resource type is None.
        bool isResourceValid = ! string.IsNullOrEmpty(ResourceReference) || ResourceType == HudResourceType.None;
        bool isAnimTriggerValid = AnimTrigger != HudAnimTrigger.Invalid;
        bool isStartValid = Start != DateTime.MaxValue;
        bool isEndValid = End != DateTime.MinValue;
        return isReferenceValid && isActionValid && isIconTypeValid && isIconPathValid && isResourceTypeValid && isResourceValid && isAnimTriggerValid && isStartValid && isEndValid;
    }
}
