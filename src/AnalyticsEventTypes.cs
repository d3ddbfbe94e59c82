/// <summary>
/// String constants for event names, plus the PlayerPrefs key under which AnalyticsManager stores
/// the session count.
/// </summary>
public class AnalyticsEventTypes
{
    public const string SessionNumber = "SessionNumber";
    public const string LevelUp = "Level_Up";

    public const string AdShown = "Ad_Shown";
    public const string AdClicked = "Ad_Clicked";

    public const string RVShown = "RV_Shown";
    public const string RVCompleted = "RV_Completed";
}
