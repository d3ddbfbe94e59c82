/*
 * RV shown payload: the shared base fields plus the ad type and the running count of RVs shown
 * since Init.
 */
using System.Collections.Generic;

public class AnalyticsEventRVShown : AnalyticsEventBase
{
	public override string EventName => "RV_Shown";

	public int adNumber;
	public string adType;

	public override Dictionary<string, object> Data
	{
		get
		{
			var eventData = base.Data;

			eventData.Add("Ad_Type", adType);
			eventData.Add("Ad_Number", adNumber);

			return eventData;
		}
	}
}
