/*
 * Wraps OpenIAB billing for the Google Play store in a static class. Initialise maps configured
 * SKU ids to store SKUs, subscribes to OpenIABEventManager events and starts the library. When
 * billing is reported supported, an inventory query runs. Its result sends leftover purchases for
 * consumption and caches store prices in Prices, which price strings and analytics read.
 * StartPurchaseTask is a coroutine that clears the purchase with the server through
 * StartPurchaseCommand before opening the native purchase, and a purchase success queues a
 * ConsumePurchaseCommand. A single shared transition lock covers the screen from the server check
 * until the store answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OnePF;
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

using comms = com.torvinex.wolf.commands;
using comms;

public static class WolfIAP
{	
	/// <summary>
	/// PlayerPrefs key set to 1 after every successful consume; with the iap-spend stat it decides
	/// whether FirstPayment is tracked.
	/// </summary>
	const string PREF_HAS_MADE_IAP_BEFORE = "HasMadeIAPBefore";
	
	/// <summary>
	/// Holds the loading transition; ShowTransition and HideTransition keep at most one lock alive
	/// at a time.
	/// </summary>
	static Transition.Lock transitionLock;
	/// <summary>
	/// Time of the last accepted StartPurchaseTask call; its default is DateTime.MinValue, so the
	/// first call always passes the two-second check.
	/// </summary>
	static DateTime lastStartPurcahseTime;
	private static Action<string> purchaseConsumed;
	/// <summary>
	/// Raised by OnConsume with a SKU id; the synchronized accessors serialise add and remove on
	/// the backing delegate.
	/// </summary>
	public static event Action<string> PurchaseConsumed {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add {            
			purchaseConsumed += value;           
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove {           
			purchaseConsumed -= value;
		}
	}
	
	/// <summary>
	/// Set before the server check and read only by OnPurchaseSucceededEvent, which warns when it
	/// is null.
	/// </summary>
	static InAppPurchaseBundle purchaseInProgress = null;
	
	#region Initialisation
	
	/// <summary>
	/// Setting this to true makes the mapping, subscriptions and init run only once per process.
	/// </summary>
	static bool alreadyInitialised = false;
	/// <summary>
	/// Tracks the last billing event; it gates both purchases and the inventory re-query in
	/// Initialise.
	/// </summary>
	static bool billingSupported = false;

	/// <summary>
	/// Returns early without changing state if no SKU resolves a Google Play id, so a later call
	/// can still initialise. The first full call does the one-time setup. Later calls only re-query
	/// inventory, and only after billing was reported supported.
	/// </summary>
	public static void Initialise()
	{
		InAppPurchaseSku[] iapSkus = Config.Shared.inAppPurchaseSkus;
		if( iapSkus.All( (InAppPurchaseSku sku) => string.IsNullOrEmpty(sku.googlePlaySku.Resolve())) )
		{
			Logger.InfoCh( "iap", "Not initializing IAP, no SKUs for this platform" );
			return;
		}
		
		Logger.InfoCh( "iap", "Initialize", alreadyInitialised );
		if( !alreadyInitialised )
		{
			alreadyInitialised = true;
			// Makes sure the event manager object exists before the library is started and the
			// handlers below are attached to its events.
			AppUtils.GetOrCreateStaticGameObject<OpenIABEventManager>( "OpenIABEventManager" );
			
			// Populate SKU map
			foreach( InAppPurchaseSku skuConfig in Config.Shared.inAppPurchaseSkus )
			{
				string googleSku = skuConfig.googlePlaySku.Resolve();

				if( !string.IsNullOrEmpty( googleSku ) )
				{
					Logger.InfoCh( "iap", "Map SKU", googleSku );
					// Maps the config id to the store SKU, so the rest of the class queries and
					// buys by config id.
					OnePF.OpenIAB.mapSku( skuConfig.id, OnePF.OpenIAB_Android.STORE_GOOGLE, googleSku );
				}
			}
			
			// Listen for events
			OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
			OpenIABEventManager.restoreFailedEvent += OnRestoreFailedEvent;
			OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
			OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceededEvent;
			
			// Initialise with options
			OnePF.OpenIAB.init(new OnePF.Options() 
			{	
				storeKeys = new Dictionary<string, string> { 
					{ OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY" }, }
			});
		}
		else if( billingSupported )
		{
			QueryInventory();
		}
	}
	
	#endregion Initialisation
	
	/// <summary>
	/// Matches the only store mapped in Initialise.
	/// </summary>
	public static StoreType GetStoreType()
	{
		return StoreType.GOOGLE_PLAY;
	}
	
	#region OpenIABEventManager event handlers
	
	/// <summary>
	/// Records support and queries at once, so unconsumed purchases and prices are handled right
	/// after init.
	/// </summary>
	static void OnBillingSupportedEvent()
	{
		Logger.DebugCh( "iap", "Billing supported event" );
		billingSupported = true;
		QueryInventory();
	}
	
	/// <summary>
	/// Uses the same non-empty Google Play filter as the mapping in Initialise. For example,
	/// configs a, b and c with b unmapped query "a, c".
	/// </summary>
	static void QueryInventory()
	{
		InAppPurchaseSku[] iapSkus = Config.Shared.inAppPurchaseSkus;
		
		string[] skus = iapSkus.Where( (InAppPurchaseSku skuConfig) => {
			
			string googleSku = skuConfig.googlePlaySku.Resolve();
			return !string.IsNullOrEmpty( googleSku );
			
		} ).Select( (InAppPurchaseSku skuConfig) => skuConfig.id ).ToArray();
		
		Logger.InfoCh( "iap", "Querying inventory of IAPs: ", string.Join(", ", skus) );
		OpenIAB.queryInventory( skus );
	}
	
	static void OnBillingNotSupportedEvent( string errorMessage )
	{
		// Afterwards StartPurchaseTask shows the not-supported dialog instead of buying.
		billingSupported = false;
		Logger.WarnCh( "iap", "Got OnBillingNotSupportedEvent ", errorMessage );
	}
	
	/// <summary>
	/// Each purchase still owned in the inventory is queued for consumption before prices are read.
	/// </summary>
	static void OnQueryInventorySucceededEvent( OnePF.Inventory inventory )
	{
		Logger.InfoCh( "iap", "Got OnQueryInventorySucceededEvent ", inventory );
		
		// Consume any unconsumed purchases
		List<Purchase> purchases = inventory.GetAllPurchases();	
		foreach( Purchase p in purchases )
		{ 
			Consume( p ); 
		}
		
		// Record prices
		foreach( InAppPurchaseSku skuConfig in Config.Shared.inAppPurchaseSkus )
		{
			bool hasDetails = inventory.HasDetails( skuConfig.id );
			Logger.InfoCh( "iap", "SKU "+skuConfig.id+" "+hasDetails);
			if( hasDetails )
			{
				SkuDetails details = inventory.GetSkuDetails( skuConfig.id );
				Logger.InfoCh( "iap", "SKU ", skuConfig.id, " price=", details.Price, "from", details );
				// Overwrites earlier entries, so a re-query refreshes prices; SKUs without details
				// keep whatever entry they had.
				Prices[skuConfig.id] = details;
			}
		}
	}

	/// <summary>
	/// Keyed by config SKU id and filled only by inventory queries, so it is empty until the first
	/// successful query.
	/// </summary>
	public static Dictionary<string, SkuDetails> Prices = new Dictionary<string, SkuDetails>();
	
	static void OnQueryInventoryFailedEvent( string errorMessage )
	{
		Logger.WarnCh( "iap", "Got OnQueryInventoryFailedEvent ", errorMessage );
	}
	
	/// <summary>
	/// Uses the profile's Clide for every bundle, whatever the bundle argument is.
	/// </summary>
	public static string GetDeveloperPayload(this InAppPurchaseBundle bundle)
	{
		return Session.Instance.Profile.Clide;
	}
	
	/// <summary>
	/// Prefers the store's localized price and falls back to nominal USD when there are no details
	/// or the price is empty. For example, 499 cents becomes 4.99, which is formatted as "$4.99".
	/// </summary>
	public static string GetPriceStr(this InAppPurchaseSku sku)
	{
		string priceStr = null;
		SkuDetails skuDetails = null;
		if( Prices.TryGetValue(sku.id, out skuDetails) )
		{
			priceStr = skuDetails.Price;
		}
		
		if(string.IsNullOrEmpty(priceStr))
		{
			priceStr = "$" + ((float)sku.nominalUsdCentsValue/100).ToString("N2");
		}
		
		return priceStr; 
	}
	
	// Request start a purchase by IAP id.
	// On completion or failure the purchase fires OnPurchaseSucceededEvent or OnPurchaseFailedEvent
	public static IEnumerator StartPurchaseTask(InAppPurchaseBundle bundle, UserTimeline timeline = null, string trafficSource = null)
	{	
		DateTime now = DateTime.Now;
		TimeSpan elapsed = now - lastStartPurcahseTime;
		
		// Calls within two seconds of the last accepted call end silently, and only accepted calls
		// move the timestamp.
		if( elapsed.TotalSeconds < 2 ) 
		{
			Logger.Debug("StartPurchaseTask too soon since last call. CANCELLED.");
			yield break;
		}
		
		lastStartPurcahseTime = now;
		
		if( !billingSupported )
		{
			BasicDialog.Show( Lang.Tran( "iap-not-supported", "Sorry, in app purchases are not supported" ) );
			yield break;
		}
		
		// Analytics parameters for the iap.buy event.
		Dictionary<string, string> parameters = new Dictionary<string, string> { 
			{ "iap_bundle", bundle.id }, 
			{ "iap_sku", bundle.sku_id } 
		};
		
		if( timeline != null )
		{
			parameters["iap_timeline"] = timeline.Template.id;
			if ( timeline.NextEvent != null )
				parameters["ig_time_taken"] = ( timeline.NextEvent.Value - ServerTime.Instance.GetCurrentTime() ).TotalSeconds.ToString();

			Analytics.AddBundleParameters( parameters, timeline.Template, timeline.StepTemplate );
		}
		
		if( !string.IsNullOrEmpty(trafficSource) ) 
		{
			parameters["ig_traffic_source"] = trafficSource;
		}
		
		InAppPurchaseSku sku = bundle.sku;
		if( sku != null )
		{
			parameters["iap_usd_cents"] = sku.nominalUsdCentsValue.ToString();
		}

		SkuDetails skuDetails;
		if ( Prices.TryGetValue ( bundle.sku_id, out skuDetails ) ) 
		{
			// Local price fields come only from cached store details; when they are missing, a
			// warning is logged and the purchase still goes ahead.
			parameters[ "iap_local_paid" ] = skuDetails.PriceValue;
			parameters[ "iap_local_currency" ] = skuDetails.CurrencyCode;
		}
		else
		{
			Logger.WarnCh ( "iap", "Didn't get SKU details for "+bundle.sku_id+" in "+JsonFx.Json.JsonWriter.Serialize(Prices) );
		}

		// We start a StartPurchaseCommand in order to let the server know that
		// we are starting a purchase and to give it a chance to fail the purchase if it needs to.
		purchaseInProgress = bundle;
		// Written by the command's callbacks and polled below. Both success and failure set the
		// complete flag, so the wait ends either way.
		bool startPurchaseComplete = false;
		bool startPurchaseOK = false;
		StartPurchaseCommand.Request
		(
			bundle,
			resp =>
			{
				startPurchaseOK = true;
				startPurchaseComplete = true;
			},
			() =>
			{
				startPurchaseOK = false;
				startPurchaseComplete = true;
			}
		);
		
		Analytics.TrackEvent("iap.buy", parameters);
		Analytics.TrackFBEvent("fb_mobile_initiated_checkout", null, sku.nominalUsdCentsValue/100.0f);

		// In case there are errors, leave the transition up, otherwise (if succeeded)
		// we will pre-empt the native dialog
		ShowTransition();
		Session.Instance.Network.FlushASAP();
		
		// give transition some time to render
		yield return new WaitForSeconds( 0.25f );
		
		// Polls once per frame after the short render delay; the loop has no time limit of its
		// own.
		while( !startPurchaseComplete )
		{
			yield return null;
		}
		
		// On a refusal the transition is dropped here. On approval it stays up until a purchase
		// success or failure event hides it.
		if( !startPurchaseOK )
		{
			HideTransition();
			Logger.InfoCh( "iap", "Not continuing with purchase as StartPurchaseCommand wasn't happy" );
			yield break;
		}

		// Buys by config SKU id, which OpenIAB translates through the map set in Initialise.
		OpenIAB.purchaseProduct(bundle.sku.id, bundle.GetDeveloperPayload());
	}
	
	/// <summary>
	/// Hides the transition and consumes even when no purchase was started here, for example one
	/// finishing from an earlier session; in that case it only warns.
	/// </summary>
	static void OnPurchaseSucceededEvent(Purchase purchase)
	{
		Logger.DebugCh( "iap", "purchases succeeded event" );
		HideTransition();

		if( purchaseInProgress == null )
		{
			Logger.WarnCh( "iap", 40, "Got OnPurchaseSucceededEvent without purchase in progress!" );
		}
		
		Consume( purchase );
	}
	
	/// <summary>
	/// Cancels are only logged. Other failures show a dialog; positive error codes go to the
	/// warning log and all other codes go to Logstash.
	/// </summary>
	static void OnPurchaseFailedEvent(int errorCode, string errorMessage)
	{
		HideTransition();
		
		if( !OpenIABEventManager.IsPurchaseErrorCodeCancel( errorCode ) )
		{
			BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-2");
            dialogData.Title = Lang.Tran("iap-failed-title", "Sorry!");
			dialogData.Headline = Lang.Tran( "iap-failed" );
			dialogData.Body = Lang.Tran( "iap-failed-body", "error", errorMessage, "Don't worry, you have not been charged!" );
	
			BasicDialog.Show(dialogData);
			if( errorCode > 0 )
			{
				Logger.WarnCh( "iap", "Got OnPurchaseFailedEvent ", errorCode, errorMessage );
			}
			else
			{
				LogstashLogger.Instance.SendMessageWithJBLog( "Got OnPurchaseFailedEvent " + errorCode + " " + errorMessage, new Dictionary<string,string> { { "errorCode", 71.ToString() } } );
			}
		}
		else
		{
			Logger.InfoCh( "iap", "Got OnPurchaseFailedEven for a cancel" );
		}
	}
	
	#endregion OpenIABEventManager event handlers
	
	#region Commands
	
	/// <summary>
	/// Queued on the non-battle queue, so the server command runs later rather than inside this
	/// event callback.
	/// </summary>
	static void Consume( Purchase purchase )
	{
		Logger.InfoCh( "iap", "Consume ", JsonFx.Json.JsonWriter.Serialize( purchase ) );
		Session.Instance.Queues.QueueNonBattle( () => ConsumePurchaseCommand.CreateAndExecute( purchase ) );
	}
	
	/// <summary>
	/// Accepts either a config id or a resolved Google Play id: it looks up by config id first,
	/// then searches for a matching store SKU.
	/// </summary>
	static InAppPurchaseSku GetInAppPurchaseSkuById( string skuId )
	{
		InAppPurchaseSku sku = Config.Shared.GetInAppPurchaseSkuById( skuId );
		
		if(sku == null)
		{
			sku = Config.Shared.inAppPurchaseSkus.FirstOrDefault( (InAppPurchaseSku iapsku) => iapsku.googlePlaySku.Resolve() == skuId );
		}

		return sku;
	}

	/// <summary>
	/// Public trigger for PurchaseConsumed; it does nothing when there are no subscribers.
	/// </summary>
	public static void OnConsume(string skuId)
	{
		Logger.InfoCh( "iap", "OnConsume", skuId );
		if ( purchaseConsumed != null)
		{
			purchaseConsumed( skuId );
		}
	}
	
	/// <summary>
	/// Profile stats change only for a successful result whose SKU is found: the SKU's value is
	/// added to iap-spend, iap-count goes up by one, and best-iap-spend rises if this purchase
	/// exceeds it. An unknown SKU logs an error and still tracks the events with a value of 0.
	/// </summary>
	static void consumePurchase( ConsumePurchaseResult consumePurchase )
	{
		UserProfile profile = Session.Instance.Profile;
		Logger.DebugCh( "iap", "Profile is ", profile );
		Logger.DebugCh( "iap", "consumePurchase", consumePurchase );
		if( consumePurchase != null && consumePurchase.result == ConsumePurchaseResult.Result.Success )
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> { { "iap_sku", consumePurchase.sku } };
			
			// Track IAP stats on profile
			InAppPurchaseSku sku = GetInAppPurchaseSkuById( consumePurchase.sku );
			Logger.DebugCh( "iap", "sku", sku );
			int usdCentsValue = 0;
			if( sku != null  )
			{
				parameters["iap_usd_cents"] = sku.nominalUsdCentsValue.ToString();
				usdCentsValue = sku.nominalUsdCentsValue;
				profile.Stats.AddStat( "iap-spend", usdCentsValue );
				profile.Stats.AddStat( "iap-count", 1 );
				if( usdCentsValue > profile.Stats.GetStat( "best-iap-spend") )
				{
					profile.Stats.SetStat( "best-iap-spend", usdCentsValue );
				}
				
				Logger.DebugCh( "iap", "profile.Timelines", profile.Timelines );
				
				// Attach step info if timeline known
				UserTimeline userTimeline = profile.Timelines.GetInProgressTimelineWithSKU( sku.id );
				Logger.DebugCh( "iap", "userTimeline", userTimeline );
				if( userTimeline != null )
				{
					Analytics.AddBundleParameters( parameters, userTimeline.Template, userTimeline.StepTemplate );
					userTimeline.BumpUpdate( ServerTime.Instance.GetCurrentTimeLong () );
				}

				// Setup currency for Analytics.TrackFBPurchase
				OnePF.SkuDetails skuDetails;
				if( Prices.TryGetValue(sku.id, out skuDetails) )
				{
					Logger.DebugCh( "iap", "skuDetails", skuDetails );
					parameters[ "iap_local_paid" ] = skuDetails.PriceValue;
					parameters[ "iap_local_currency" ] = skuDetails.CurrencyCode;
				}
				
			}
			else
			{
				Logger.ErrorCh( "iap", 41, "OnConsume sku not found", consumePurchase.sku );
			}
			
			// Track bundle id if set
			if( !string.IsNullOrEmpty( consumePurchase.bundleId ) )
			{
				parameters["iap_bundle"] = consumePurchase.bundleId;
			}
		
			// Track consume event with callback parameters
			Analytics.TrackEvent( "iap.consume", parameters );
			Analytics.TrackFBPurchase(usdCentsValue / 100.0f, parameters);
			
			Logger.DebugCh( "iap", "profile.Stats", profile.Stats );
			// Fires only when total spend equals this purchase and the pref is unset. For example,
			// a first 499-cent purchase takes iap-spend from 0 to 499. The pref is set to 1
			// afterwards in every success case.
			if(profile.Stats.GetStat("iap-spend") == usdCentsValue && PlayerPrefs.GetInt(PREF_HAS_MADE_IAP_BEFORE, 0) == 0)
			{
				Analytics.TrackFBEvent( "FirstPayment", parameters, null );
			}
			PlayerPrefs.SetInt(PREF_HAS_MADE_IAP_BEFORE, 1);
			PlayerPrefs.Save();

		}
		else
		{
			Logger.WarnCh( "iap", "consumePurchase on " + (consumePurchase == null ? "null consume purchase" : " purchase with result " + consumePurchase.result) );
		}
	}
	
	/// <summary>
	/// Processes every returned consumed result first, even when the overall result failed. On
	/// failure it shows a dialog whose Continue button restarts the app, asks for a receipt refresh
	/// when retry is set, and reports to Logstash.
	/// </summary>
	public static void OnConsumeFinished( RespConsumePurchase resp )
	{	
		// Handle any consumed purchases
		foreach( ConsumePurchaseResult result in resp.consumedPurchases )
		{
			consumePurchase( result );
		}
		
		// If all not success, and that wasn't one of them because the purchase was 
		// already consumed, then someone report it as an error
		if( resp.result != RespConsumePurchase.Result.Success )
		{
			BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-2");
			dialogData.Title = Lang.Tran("iap-purchase-validation-failed-title", "Your Purchase");
            dialogData.Headline = Lang.Tran("iap-purchase-validation-failed-headline", "Sorry!");
			dialogData.Body = Lang.Tran( "iap-purchase-validation-failed", "Purchase validation failed" );
			
			dialogData.Buttons = new Dictionary<string, Action>() { {  Lang.Tran("button-continue", "Continue"), ()=>App.Instance.Restart() } };
			BasicDialog.Show(dialogData);
			
			if ( resp.retry )
			{
				OpenIAB.RefreshReceipt();
			}
			LogstashLogger.Instance.SendMessageWithJBLog( "Purchase Validation Failed, result=" + resp.result + " retry=" + resp.retry + " showError=" + resp.showError, new Dictionary<string,string> { { "errorCode", 70.ToString() } } );
		}
	}
	
	/// <summary>
	/// Only logged; stats and analytics are handled through OnConsumeFinished.
	/// </summary>
	static void OnConsumeSucceededEvent( Purchase purchase )
	{
		Logger.InfoCh( "iap", "Got OnConsumeSucceededEvent ", JsonFx.Json.JsonWriter.Serialize( purchase ) );
	}
	
	static void OnConsumeFailedEvent( string errorMessage )
	{
		Logger.WarnCh( "iap", "Got OnConsumeFailedEvent ", errorMessage );
	}
	
	/// <summary>
	/// Restore events are only logged; nothing is granted from them here.
	/// </summary>
	static void OnRestoreFailedEvent( string errorMessage )
	{
		Logger.ErrorCh( "iap", 69, "Got OnRestoreFailedEvent ", errorMessage ); 
	}

	static void OnRestoreSucceededEvent()
	{
		Logger.DebugCh( "iap", "Got OnRestoreSucceededEvent" ); 
	}

	static void OnTransactionRestoredEvent( string payload )
	{
		Logger.DebugCh( "iap", "Got OnTransactionRestoredEvent ", payload ); 
	}
	
	#endregion Commands
	
	#region Transition
	
	/// <summary>
	/// Releases any existing lock first, so overlapping calls never leave an earlier lock held.
	/// </summary>
	static void ShowTransition()
	{
		HideTransition();
		transitionLock = Transition.Show( TransitionType.QuickLoad );
	}
	
	/// <summary>
	/// A second call finds the lock null and does nothing, so both success and failure paths may
	/// call it freely.
	/// </summary>
	static void HideTransition()
	{
		if( transitionLock != null )
		{
			transitionLock.Release();
			transitionLock = null;
		}
	}
	
	#endregion Transition
}
