/*
 * Level up payload: the shared base fields plus the level the player has just reached.
 */
using System.Collections.Generic;

public class AnalyticsEventLevelUp : AnalyticsEventBase
{
	public override string EventName => "Level_Up";
	public int level;

	public override Dictionary<string, object> Data
	{
		get
		{
			var eventData = base.Data;

			eventData.Add("Level", level);

			return eventData;
		}
	}
}
