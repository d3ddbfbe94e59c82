/*
 * Ad shown event payload: the shared base fields plus the ad type and the running count of ads
 * shown.
 */
using System.Collections.Generic;

public class AnalyticsEventAdShown : AnalyticsEventBase
{
	public override string EventName => "Ad_Shown";

	public int adNumber;
	public string adType;

	public override Dictionary<string, object> Data {
		get {
			var eventData = base.Data;

			eventData.Add("Ad_Type", adType);
			eventData.Add("Ad_Number", adNumber);

			return eventData;
		}
	}
}
