/*
 * Ad click event payload: the shared base fields plus the ad type and the number of the ad that
 * was clicked.
 */
using System.Collections.Generic;

public class AnalyticsEventAdClicked : AnalyticsEventBase
{
	public override string EventName => "Ad_Clicked";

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
