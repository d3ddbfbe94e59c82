/*
 * Abstract event carrying the device, install and session fields that every analytics event sends.
 * AnalyticsManager.SendEvent sets these properties, and subclasses add their own keys in Data.
 */
using System.Collections.Generic;

public abstract class AnalyticsEventBase
{
	public int EventID { get; set; }
	public int PlayerLevel { get; set; }
	public int SessionID { get; set; }
	public string Version { get; set; }
	public string GameID { get; set; }
	public string JellyID { get; set; }
	public string IP { get; set; }
	public string UDID { get; set; }
	public string IDFA { get; set; }

	public virtual Dictionary<string, object> Data {
		get {
			// A new dictionary is built on each read, so subclass overrides can Add keys to it.
			// Those keys must differ from the ones here, because Add throws on a duplicate.
			// SessionID goes out under the key SessionNumber.
			var data = new Dictionary<string, object> {
				{"GameID", GameID},
				{"JellyID", JellyID},
				{"EventID", EventID},
				{"PlayerLevel", PlayerLevel},
				{"SessionNumber", SessionID},
				{"OperatingSystem", OS},
				{"ApplicationPlatform", ApplicationPlatform},
				{"Version", Version},
				{"UDID", UDID},
				{"IDFA", IDFA},
				{"IP", IP}
			};

			return data;
		}
	}

	public abstract string EventName { get; }

	public string OS { get; set; }
	public string ApplicationPlatform { get; set; }
}
