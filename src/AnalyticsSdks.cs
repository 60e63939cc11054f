using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The tracking SDKs behind Analytics. Events, purchases and user updates are queued as they
/// come and handed to the install tracker (Kochava) in order by SendQueuedEvents, which Analytics'
/// send loop calls every few seconds and which also runs when the app is paused or quits. Nothing
/// is handed on before Init has started the tracker (and Facebook's SDK, which Analytics sends
/// its Facebook events to); what was queued until then goes with the first send after it.
/// </summary>
public class AnalyticsSdks
{
	public const string PURCHASE_EVENT = "purchase";
	public const string IAP_EVENT = "iap";
	public const string USER_UPDATE_EVENT = "user.update";

	class QueuedEvent
	{
		public string Name;
		public Dictionary<string, string> Parameters;
	}

	readonly List<QueuedEvent> queue = new List<QueuedEvent>();

	bool initialized;

	string registrationId;

	/// <summary>
	/// Starts the tracker on the analytics object, and Facebook's SDK; later calls do nothing.
	/// </summary>
	public void Init(Analytics owner)
	{
		if (initialized) {
			return;
		}
		Analytics.StartKochava();
		Facebook.Unity.FB.Init();
		initialized = true;
		Logger.InfoCh(LoggerChannel.Analytics, "Analytics SDKs started on " + owner.name);
	}

	/// <summary>
	/// The parameters are copied, so the caller may go on changing its dictionary.
	/// </summary>
	public void NamedEvent(string eventName, Dictionary<string, string> parameters)
	{
		Enqueue(eventName, parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters));
	}

	/// <summary>
	/// A spend of in-game currency on an item: quantity of the item for currencyQuantity of
	/// currencyType.
	/// </summary>
	public void Purchase(string item, string currencyType, int currencyQuantity, int quantity)
	{
		Enqueue(PURCHASE_EVENT, new Dictionary<string, string>
		{
			{ Analytics.Params.IG_ITEM, item },
			{ Analytics.Params.IG_CURRENCY_TYPE_SPEND, currencyType },
			{ Analytics.Params.IG_CURRENCY_QUANTITY_SPEND, currencyQuantity.ToString() },
			{ Analytics.Params.IG_ITEM_QUANTITY, quantity.ToString() },
		});
	}

	/// <summary>
	/// A purchase paid with real money: quantity of the store item sku for price in currency.
	/// </summary>
	public void Iap(int quantity, string sku, double price, string currency)
	{
		Enqueue(IAP_EVENT, new Dictionary<string, string>
		{
			{ Analytics.Params.IAP_SKU, sku },
			{ Analytics.Params.IG_ITEM_QUANTITY, quantity.ToString() },
			{ Analytics.Params.IAP_LOCAL_PAID, price.ToString("R") },
			{ Analytics.Params.IAP_LOCAL_CURRENCY, currency },
		});
	}

	/// <summary>
	/// The player's current properties; the push registration id goes with them once known.
	/// </summary>
	public void UserUpdate(Dictionary<string, string> parameters)
	{
		var properties = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
		if (!string.IsNullOrEmpty(registrationId)) {
			properties[Analytics.Params.USER_FINGERPRINT_DEVICE_TOKEN_PARAM] = registrationId;
		}
		Enqueue(USER_UPDATE_EVENT, properties);
	}

	/// <summary>
	/// The id the device got for push notifications; it goes with the next user update.
	/// </summary>
	public void RegistrationIdReceived(string registrationId)
	{
		this.registrationId = registrationId;
	}

	public void SendQueuedEvents()
	{
		if (!initialized) {
			return;
		}
		QueuedEvent[] events;
		lock (queue) {
			events = queue.ToArray();
			queue.Clear();
		}
		foreach (QueuedEvent e in events) {
			Kochava.FireEvent(e.Name, JsonWriter.Serialize(e.Parameters));
		}
	}

	/// <summary>
	/// The app may be stopped while in the background, so what is queued goes out now.
	/// </summary>
	public void ApplicationPaused()
	{
		SendQueuedEvents();
	}

	/// <summary>
	/// Nothing to do: events queued from now on go with the send loop's next send.
	/// </summary>
	public void ApplicationResumed()
	{
	}

	public void ApplicationQuit()
	{
		SendQueuedEvents();
	}

	void Enqueue(string eventName, Dictionary<string, string> parameters)
	{
		lock (queue) {
			queue.Add(new QueuedEvent { Name = eventName, Parameters = parameters });
		}
	}
}
