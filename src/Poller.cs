using UnityEngine;

/// <summary>
/// Keeps the client in touch with the server while nothing else is being sent: news such as
/// attacks, alliance changes and messages comes back with the responses to the client's batches,
/// so every interval the network is asked to send its next batch straight away.
/// </summary>
public class Poller : MonoBehaviour
{
	/// <summary>
	/// Seconds between polls.
	/// </summary>
	public float Interval = 30f;

	Session session;
	float nextPoll;

	public static Poller Create(Session session)
	{
		var poller = session.GetComponent<Poller>();
		if (poller == null) {
			poller = session.gameObject.AddComponent<Poller>();
		}
		poller.session = session;
		poller.nextPoll = Time.time + poller.Interval;
		return poller;
	}

	void Update()
	{
		if (session == null || session.IsStopped || Time.time < nextPoll) {
			return;
		}
		nextPoll = Time.time + Interval;
		if (session.Network != null && session.Network.IsOnline()) {
			session.Network.FlushASAP();
		}
	}
}
