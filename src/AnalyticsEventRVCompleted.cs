/*
 * RV completion payload: the shared base fields plus the ad type and the RV count at the time the
 * RV finished.
 */
using System.Collections.Generic;

public class AnalyticsEventRVCompleted : AnalyticsEventBase
{
	public override string EventName => "RV_Completed";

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
