/// <summary>
/// Session start payload that carries only the shared base fields.
/// </summary>
public class AnalyticsEventStartSession : AnalyticsEventBase
{
	public override string EventName => "Session_Start";
}
