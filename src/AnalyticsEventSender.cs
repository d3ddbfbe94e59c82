/*
 * Unity singleton that starts analytics, posts encoded event bytes to eventsURL, and forwards app
 * lifecycle and ad callbacks to AnalyticsManager. InternalInit runs AnalyticsManager.Init, which
 * also emits the session start event. It then subscribes to the IronSourceManager ad events when
 * SendAdsEvents is set. Time spent paused is measured between the pause and resume callbacks and
 * passed on, so the reported session length leaves it out.
 */
using System.Collections;
using UnityEngine;

public class AnalyticsEventSender : MonoSingleton<AnalyticsEventSender>
{
	public string eventsURL;
	public string gameID;

	public bool SendAdsEvents = true;

	float _lastPause;

	protected override void InternalInit() {
		AnalyticsManager.Init(gameID);

		if (SendAdsEvents) {
			IronSourceManager.AdShown += OnAdShown;
			IronSourceManager.AdClicked += OnAdClicked;

			IronSourceManager.RVShown += OnRVShown;
			IronSourceManager.RVCompleted += OnRVCompleted;
		}
	}

	public void SendEvent(byte[] data) {
		StartCoroutine(SendEventCoroutine(eventsURL, data));
	}

	/// <summary>
	/// A WWW created with a body sends a POST. A failed request is only logged and is not retried.
	/// </summary>
	static IEnumerator SendEventCoroutine(string url, byte[] data) {
		var www = new WWW(url, data);

		yield return www;

		if (www.error != null) {
			Debug.LogError($"Failed to send event to {url} with error {www.error}");
		}
	}

	/// <summary>
	/// Example: pausing at 100 s and resuming at 130 s adds 30 s to the paused total.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			_lastPause = Time.time;
		} else {
			AnalyticsManager.SetPauseTime(Time.time - _lastPause);
		}
	}

	void OnApplicationQuit() {
		AnalyticsManager.SendSessionEndEvent();
	}

	void OnAdShown() {
		AnalyticsManager.SendAdShownEvent();
	}
	void OnAdClicked() {
		AnalyticsManager.SendAdClickedEvent();
	}

	void OnRVShown() {
		AnalyticsManager.SendRVShownEvent();
	}

	void OnRVCompleted() {
		AnalyticsManager.SendRVCompletedEvent();
	}

	/// <summary>
	/// Unsubscribes under the same SendAdsEvents condition that InternalInit used to subscribe.
	/// </summary>
	protected override void InternalOnDestroy() {
		if (SendAdsEvents) {
			IronSourceManager.AdShown -= OnAdShown;
			IronSourceManager.AdClicked -= OnAdClicked;

			IronSourceManager.RVShown -= OnRVShown;
			IronSourceManager.RVCompleted -= OnRVCompleted;
		}
	}
}
