/*
 * Session end payload: the shared base fields plus the session length in whole seconds, as
 * computed by AnalyticsManager.
 */
using System.Collections.Generic;

public class AnalyticsEventEndSession : AnalyticsEventBase
{
	public override string EventName => "Session_End";
	public int SessionLength { get; set; }

	public override Dictionary<string, object> Data {
		get {
			var eventData = base.Data;

			eventData.Add("SessionLength", SessionLength);

			return eventData;
		}
	}
}
