using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The game's telemetry pipe. Events, purchases and user properties are queued with the time they
/// happened and sent in batches (Analytics asks every few seconds, and the app does on pause and
/// quit). There is no telemetry service for this build, so a batch is sent to the log, on the
/// analytics channel.
/// </summary>
public class AnalyticsSdks
{
	public class QueuedEvent
	{
		public string name;
		public DateTime time;
		public Dictionary<string, string> parameters;
	}

	readonly List<QueuedEvent> queue = new List<QueuedEvent>();
	Analytics owner;

	public void Init(Analytics analytics)
	{
		owner = analytics;
	}

	public void NamedEvent(string eventName, Dictionary<string, string> parameters)
	{
		Enqueue(eventName, parameters);
	}

	public void UserUpdate(Dictionary<string, string> properties)
	{
		Enqueue("user.update", properties);
	}

	/// <summary>
	/// An in-game purchase paid in a game currency.
	/// </summary>
	public void Purchase(string item, string currencyType, int currencyQuantity, int quantity)
	{
		Enqueue("purchase", new Dictionary<string, string> {
			{ "item", item },
			{ "currency", currencyType },
			{ "price", currencyQuantity.ToString() },
			{ "quantity", quantity.ToString() },
		});
	}

	/// <summary>
	/// A purchase paid with real money.
	/// </summary>
	public void Iap(int quantity, string sku, double price, string currency)
	{
		Enqueue("iap", new Dictionary<string, string> {
			{ "sku", sku },
			{ "price", price.ToString(System.Globalization.CultureInfo.InvariantCulture) },
			{ "currency", currency },
			{ "quantity", quantity.ToString() },
		});
	}

	public void RegistrationIdReceived(string deviceToken)
	{
		Enqueue("push.registered", new Dictionary<string, string> { { "token", deviceToken } });
	}

	public void ApplicationPaused()
	{
		SendQueuedEvents();
	}

	public void ApplicationResumed()
	{
		Enqueue("app.resume", null);
	}

	public void ApplicationQuit()
	{
		SendQueuedEvents();
	}

	public void SendQueuedEvents()
	{
		if (queue.Count == 0) {
			return;
		}
		var batch = queue.ToArray();
		queue.Clear();
		Logger.InfoCh(LoggerChannel.Analytics, "Sending ", batch.Length, " events: ", JsonWriter.Serialize(batch));
	}

	void Enqueue(string eventName, Dictionary<string, string> parameters)
	{
		queue.Add(new QueuedEvent {
			name = eventName,
			time = DateTime.UtcNow,
			parameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters),
		});
	}
}
