/*
 * Static hub that holds session and device state and turns game and ad happenings into serialized
 * analytics events. Init must run first: it resets the counters, bumps the stored session count,
 * reads device and app values, and sends the session start event. Each Send method builds a typed
 * event and stamps it with the shared state through SendEvent. Ad and level events are also
 * reported to the Appsflyer executer when it exists. SendEvent wraps the event data in JSON,
 * base64-encodes it, and hands the ASCII bytes to AnalyticsEventSender.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JellyTools.Appsflyer;
using JellyTools.JellyAdIdentifier;

public static class AnalyticsManager {
	static string _gameID;

	static int _playerLevel;

	static string _UDID;
	static string _IDFA;

	static string _version;

	static string _jellyID;

	/// <summary>
	/// Incremented on every SendEvent, so the session start event sent from Init gets EventID 0.
	/// </summary>
	static int _eventNumber;

	/// <summary>
	/// Counts interstitials shown since Init. The click event reuses the current value rather than
	/// incrementing it.
	/// </summary>
	static int _interstitialNumber;
	static int _rvNumber;

	static string _playerId;

	static int _sessionLength;
	static int _sessionNumber;

	static string _ip;

	static string _applicationPlatform;
	static string _OS;

	/// <summary>
	/// Time.time at Init, which is the zero point for session length.
	/// </summary>
	static float startTime;

	/// <summary>
	/// Sum of the pause intervals reported on resume, subtracted from the session length.
	/// </summary>
	static float _pausedTime = 0f;

	public static void Init(string gameID) {
		//Init all the variables.
		_eventNumber = 0;
		_interstitialNumber = 0;
		_rvNumber = 0;

		// Stored count plus one: a first launch reads 0 and becomes session 1, and that value is
		// written back for the next launch.
		_sessionNumber = PlayerPrefs.GetInt(AnalyticsEventTypes.SessionNumber, 0) + 1;
		PlayerPrefs.SetInt(AnalyticsEventTypes.SessionNumber, _sessionNumber);

		_UDID = SystemInfo.deviceUniqueIdentifier;
		_applicationPlatform = Application.platform.ToString();
		_OS = SystemInfo.operatingSystem;
		_version = Application.version;
		_ip = Network.player.ipAddress;
		// Made on the first launch and kept, like the session count, so every event names this install.
		_jellyID = PlayerPrefs.GetString("JellyID", Guid.NewGuid().ToString());
		// Writing the id back is what keeps it the same on later launches. Otherwise each launch
		// would generate a new one.
		PlayerPrefs.SetString("JellyID", _jellyID);

		startTime = Time.time;

		_IDFA = JellyAdIdentifierUtil.GetAdvertisingIdentifier();

		// Set before the session start event below, so that event carries the game id.
		_gameID = gameID;

		//Session_Start event, our first event.
		SendSessionStartEvent();
	}

	public static void SendAdShownEvent() {
		AnalyticsEventAdShown adShowEvent = new AnalyticsEventAdShown();
		adShowEvent.adType = AdTypes.INTERSTITIAL.ToString();

		// Incremented before it is assigned, so the first interstitial shown is number 1.
		_interstitialNumber++;
		adShowEvent.adNumber = _interstitialNumber;

		SendEvent(adShowEvent);

		// The Appsflyer report is skipped when no executer instance exists. Its event name is the
		// ad type followed by Shown.
		if (MonoSingleton<AppsflyerExecuter>.instance != null) {
			var eventParams = new Dictionary<string, string>();
			eventParams.Add("Interstitial_Number", _interstitialNumber.ToString());
			eventParams.Add("Player_Level", _playerLevel.ToString());

			MonoSingleton<AppsflyerExecuter>.instance.SendEvent($"{adShowEvent.adType} Shown", eventParams);
		}
	}

	public static void SendAdClickedEvent() {
		AnalyticsEventAdClicked adClickedEvent = new AnalyticsEventAdClicked();
		adClickedEvent.adType = AdTypes.INTERSTITIAL.ToString();
		// No increment here: after two shows, a click carries number 2, the interstitial shown
		// most recently.
		adClickedEvent.adNumber = _interstitialNumber;

		SendEvent(adClickedEvent);

		if (MonoSingleton<AppsflyerExecuter>.instance != null) {
			var eventParams = new Dictionary<string, string>();
			eventParams.Add("Interstitial_Number", _interstitialNumber.ToString());
			eventParams.Add("Player_Level", _playerLevel.ToString());

			MonoSingleton<AppsflyerExecuter>.instance.SendEvent($"{adClickedEvent.adType} Clicked", eventParams);
		}
	}

	public static void SendRVShownEvent() {
		AnalyticsEventRVShown rvShowEvent = new AnalyticsEventRVShown();
		rvShowEvent.adType = AdTypes.RV.ToString();

		// Incremented before it is assigned, so the first RV shown is number 1.
		_rvNumber++;
		rvShowEvent.adNumber = _rvNumber;

		SendEvent(rvShowEvent);

		if (MonoSingleton<AppsflyerExecuter>.instance != null) {
			var eventParams = new Dictionary<string, string>();
			eventParams.Add("RV_Number", _rvNumber.ToString());
			eventParams.Add("Player_Level", _playerLevel.ToString());

			MonoSingleton<AppsflyerExecuter>.instance.SendEvent($"{rvShowEvent.adType} Shown", eventParams);
		}
	}

	public static void SendRVCompletedEvent() {
		AnalyticsEventRVCompleted rvCompletedEvent = new AnalyticsEventRVCompleted();
		rvCompletedEvent.adType = AdTypes.RV.ToString();
		// No increment, so the completion carries the number of the RV shown most recently.
		rvCompletedEvent.adNumber = _rvNumber;

		SendEvent(rvCompletedEvent);

		if (MonoSingleton<AppsflyerExecuter>.instance != null) {
			var eventParams = new Dictionary<string, string>();
			eventParams.Add("RV_Number", _rvNumber.ToString());
			eventParams.Add("Player_Level", _playerLevel.ToString());

			MonoSingleton<AppsflyerExecuter>.instance.SendEvent($"{rvCompletedEvent.adType} Completed", eventParams);
		}
	}

	public static void SendLevelUpEvent(int level) {
		// Stored first, so this event and every later one carry the new level in PlayerLevel.
		_playerLevel = level;

		AnalyticsEventLevelUp levelUpEvent = new AnalyticsEventLevelUp();
		levelUpEvent.level = level;

		SendEvent(levelUpEvent);

		if (MonoSingleton<AppsflyerExecuter>.instance != null) {
			var eventParams = new Dictionary<string, string>();
			eventParams.Add("Player_Level", _playerLevel.ToString());

			MonoSingleton<AppsflyerExecuter>.instance.SendEvent("Level Reached", eventParams);
		}
	}

	public static void SendSessionStartEvent() {
		AnalyticsEventStartSession sessionStart = new AnalyticsEventStartSession();

		SendEvent(sessionStart);
	}

	public static void SetPauseTime(float pause) {
		// Accumulates across several pauses within one session.
		_pausedTime += pause;
	}

	public static void SendSessionEndEvent() {

		// Example: quitting at 400 s with a start of 10 s and 90 s paused gives 300.
		int sessionTotalLength = Mathf.RoundToInt(Time.time - startTime - _pausedTime);

		AnalyticsEventEndSession sessionEnd = new AnalyticsEventEndSession {
			SessionLength = sessionTotalLength
		};

		SendEvent(sessionEnd);
	}

	public static void SendEvent(AnalyticsEventBase analyticsEvent) {

		analyticsEvent.PlayerLevel = _playerLevel;
		// Post-increment: this event gets the current number, and the next event gets the one
		// after it.
		analyticsEvent.EventID = _eventNumber++;

		analyticsEvent.SessionID = _sessionNumber;

		analyticsEvent.Version = _version;
		analyticsEvent.IP = _ip;
		
		analyticsEvent.GameID = _gameID;
		analyticsEvent.OS = _OS;
		analyticsEvent.ApplicationPlatform = _applicationPlatform;
		analyticsEvent.JellyID = _jellyID;


		analyticsEvent.UDID = _UDID;
		analyticsEvent.IDFA = _IDFA;

		// Read after the stamping above, because Data copies the property values at the moment it
		// is read.
		var eventData = analyticsEvent.Data;

		// A fresh guid is generated for each event, separate from EventID, which restarts at 0 on
		// each Init.
		var json = new Dictionary<string, object> {
			{ "event", analyticsEvent.EventName },
			{ "properties", eventData },
			{ "guid", Guid.NewGuid().ToString() }
		};

		var outputString = JsonConvert.SerializeObject(json);
		var outputData = Encoding.UTF8.GetBytes(outputString);

		// The JSON becomes UTF-8 bytes, then base64 text, and the ASCII bytes of that text are
		// what gets posted.
		var encodedString = Convert.ToBase64String(outputData);

		var encodedData = Encoding.ASCII.GetBytes(encodedString);

		// With no sender instance the event is built and dropped, but EventID has still advanced.
		if (MonoSingleton<AnalyticsEventSender>.instance != null) {
			MonoSingleton<AnalyticsEventSender>.instance.SendEvent(encodedData);
		}
	}
}
