using System.Collections.Generic;
using LeanplumSDK;
using UnityEngine;

public class IAPPlatformGoogle : IAPPlatformImpl<TransactionInfoGoogle>
{
	private List<GoogleSkuInfo> m_skus;
	private bool m_has_query_inventory_succeeded;
	private const string PURCHASE_TOKEN = "purchase_token";
	private const string BUNDLE_ID = "bundle_id";
	private const double MICROS_CONVERSION_FACTOR = 1000000.0;

	// List of transactions that are not consumed in case initialization is called more than
	// once. Normally, consuming succeeded events come in order, and when they're out of order
	// we encounter issues. We don't consider this list as dirty, and we don't use it for active
	// transactions, as we have one already. As the many other settings around this class, it is
	// assumed that IAPPlatformGoogle isn't used outside of IAPManager.
	private List<TransactionInfoGoogle> m_unconsumed_pending_transactions = new List<TransactionInfoGoogle>();

	public override void init()
	{
		GoogleIABManager.billingSupportedEvent += this.billing_supported_event;
		GoogleIABManager.billingNotSupportedEvent += this.billing_not_supported_event;
		GoogleIABManager.queryInventorySucceededEvent += this.query_inventory_succeeded_event;
		GoogleIABManager.queryInventoryFailedEvent += this.query_inventory_failed_event;
		GoogleIABManager.purchaseSucceededEvent += this.purchase_succeeded_event;
		GoogleIABManager.purchaseFailedEvent += this.purchase_failed_event;
		GoogleIABManager.consumePurchaseSucceededEvent += this.consume_succeeded_event;
		GoogleIABManager.consumePurchaseFailedEvent += this.consume_failed_event;
		GoogleIAB.init(AppIDs.get_string_id(ValidAppIDs.AndroidPublicKey));
	}

	protected override void make_purchase_internal(TransactionInfoGoogle info)
	{
		info.SKUInfo = this.m_skus.Find((GoogleSkuInfo item) => item.productId == info.Offer.OfferID);

		GoogleIAB.purchaseProduct(info.Offer.OfferID);
	}

	private void billing_supported_event()
	{
		string[] offerIDs = IAPManager.Instance.get_all_offer_ids();
		GoogleIAB.queryInventory(offerIDs);
	}

	private void billing_not_supported_event(string reason)
	{
		this.invoke_initialized_event(can_make_purchases: false);
	}

	private void query_inventory_succeeded_event(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		this.m_skus = skus;

		foreach(GoogleSkuInfo sku in skus)
		{
			IAPOffer offer;
			offer = IAPManager.Instance.get_offer_by_offer_id(sku.productId);
			if(offer != null)
			{
				offer.Price = sku.price;
				offer.PriceInLocalCurrency = sku.priceAmountMicros / MICROS_CONVERSION_FACTOR;
				offer.CurrencyCode = sku.priceCurrencyCode;
			}
		}

		bool bPurchaseFixed = false;
		foreach(GooglePurchase purchase in purchases)
		{
			IAPOffer offer = IAPManager.Instance.get_offer_by_offer_id(purchase.productId);
			if(offer != null)
			{
				if(offer.has_entitlements())
				{
					offer.unlock_entitlements();
					bPurchaseFixed = true;
				}
				else
				{
					GoogleSkuInfo sku = this.m_skus.Find((GoogleSkuInfo x) => x.productId == offer.OfferID);
					if(sku != null)
					{

						TransactionInfoGoogle info = new TransactionInfoGoogle();
						info.Status = TransactionResult.Ongoing;
						info.Offer = offer;
						info.AdditionalMetrics = null;
						info.SKUInfo = sku;

						m_unconsumed_pending_transactions.Add(info);
					}
					else
					{
						Dictionary<string, object> no_offer_data = new Dictionary<string, object>()
						{
							{ "Function", "query_inventory_succeeded_event" },
							{ "Event", "NoMatchingGoogleSkuInfo" },
							{ "Platform", "Google" },
							{ "GooglePurchase", purchase.originalJson },
						};
						Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", no_offer_data.to_json() }}));
					}
				}
			}
			else
			{
				Dictionary<string, object> no_offer_data = new Dictionary<string, object>()
				{
					{ "Function", "query_inventory_succeeded_event" },
					{ "Event", "NoMatchingIAPOffer" },
					{ "Platform", "Google" },
					{ "GooglePurchase", purchase.originalJson },
				};
				Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", no_offer_data.to_json() }}));
			}
		}

		if (bPurchaseFixed)
		{
			IAPManager.Instance.gameObject.SendMessage("set_made_purchase_ever_true_receiver");
		}

		// Logically last event, so let's swoop in and start dealing with unprocessed purchases now after
		// everything's done
		// Edit also sends invoke_initialized_event()
		if (m_unconsumed_pending_transactions.Count > 0)
		{
			Dictionary<string, object> unconsumed_data = new Dictionary<string, object>()
			{
				{ "Function", "query_inventory_succeeded_event" },
				{ "Event", "HasUnconsumedPurchases" },
				{ "Platform", "Google" },
				{ "Count", m_unconsumed_pending_transactions.Count },
			};
			Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", unconsumed_data.to_json() }}));

			// Don't mark ready for purchases, as we wait until we consume the unconsumed purchases
			this.invoke_initialized_event(can_make_purchases: false);
			process_unconsumed_purchases();
		}
		else
		{
			this.invoke_initialized_event(can_make_purchases: true);
		}

		m_has_query_inventory_succeeded = true;
	}

	private void process_unconsumed_purchases()
	{
		// If we have a current transaction being actively handled, don't kick off N requests, and wait until we're finished
		// Also, do not mark as ready for purchases if we have any current transactions - wait until we're done with all of them
		if (m_active_transaction != null)
		{
			return;
		}

		// Always pick the top purchase
		if (m_unconsumed_pending_transactions.Count > 0)
		{
			m_active_transaction = m_unconsumed_pending_transactions[0];
			GoogleIAB.consumeProduct (m_unconsumed_pending_transactions [0].Offer.OfferID);
			Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", new Dictionary<string, object>() { { "Function", "process_unconsumed_purchases"}, {"Event", "ConsumeProductCalled"}, { "Platform", "Google" } }.to_json() }}));
		}
		// If we have no pending purchases, we are free to set purchases to be ready
		else
		{
			ReadyForPurchases = m_has_query_inventory_succeeded;
		}
	}

	private void query_inventory_failed_event(string reason)
	{
		this.invoke_initialized_event(can_make_purchases: false);
	}

	private void purchase_succeeded_event(GooglePurchase purchase)
	{
		IAPOffer offer = IAPManager.Instance.get_offer_by_offer_id(purchase.productId);
		if(offer != null)
		{
			this.validate_purchase(purchase);
			if (offer.has_entitlements())
			{
				// This new offer doesn't require manual consumption, so it's already consumed
				this.invoke_purchase_complete_event(offer);
			}
			else
			{
				GoogleIAB.consumeProduct(purchase.productId);
				Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", new Dictionary<string, object>() { { "Function", "purchase_succeeded_event"}, {"Event", "ConsumeProductCalled"}, { "Platform", "Google" } }.to_json() }}));
			}
		}
		else
		{
			string error = this.GetType() + ": Received a purchase_succeeded_event for " + purchase.productId + " but it did not exist!";
			this.invoke_purchase_failed_event(m_active_transaction, error);
		}
	}

	private void purchase_failed_event(string error)
	{
		this.invoke_purchase_failed_event(m_active_transaction, error);
	}

	private void consume_succeeded_event(GooglePurchase purchase)
	{
		Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", new Dictionary<string, object>() { { "Function", "consume_succeeded_event"}, {"Event", "ConsumeSucceeded"}, { "Platform", "Google" } }.to_json() }}));
		// Sometimes there may be "calls" that don't correspond to "startConsume" - makeshift plugging for this occurence
		if (m_active_transaction != null)
		{
			this.invoke_purchase_complete_event(m_active_transaction.Offer);
			process_unconsumed_purchases();
		}
		else
		{
		}
	}

	private void consume_failed_event(string error)
	{
		Metrics.track_event(new MetricEventData("Debug","CoreTech","IAP",new Dictionary<string, string>() {{ "Value", new Dictionary<string, object>() { { "Function", "consume_failed_event"}, {"Event", "ConsumeFailed"}, { "Platform", "Google" }, {"Error", error } }.to_json() }}));
		// Sometimes there may be "calls" that don't correspond to "startConsume" - makeshift plugging for this occurence
		if (m_active_transaction != null)
		{
			this.invoke_purchase_failed_event(m_active_transaction, error);
			process_unconsumed_purchases();
		}
		else
		{
		}
	}

	protected override void invoke_purchase_complete_event(IAPOffer offer)
	{
		// Got to make sure it's data correlates with the front of the line, if any exist in the first place..
		if (m_unconsumed_pending_transactions.Count > 0 && m_unconsumed_pending_transactions[0] == m_active_transaction)
		{
			// Success in this new way, so may as well unlock now
			m_unconsumed_pending_transactions[0].Offer.unlock();
			m_unconsumed_pending_transactions.RemoveAt(0);
		}
		base.invoke_purchase_complete_event(offer);

	}

	protected override void invoke_purchase_failed_event(TransactionInfo failed_info, string reason)
	{
		// Got to make sure it's data correlates with the front of the line, if any exist in the first place..
		if (m_unconsumed_pending_transactions.Count > 0 && m_unconsumed_pending_transactions[0] == m_active_transaction)
		{
			m_unconsumed_pending_transactions.RemoveAt(0);
		}
		base.invoke_purchase_failed_event(failed_info, reason);
	}

	// Writes the JSON needed for receipt validation and sends it off
	private void validate_purchase(GooglePurchase purchase)
	{
		string bundle_string = "{\"bundle_id\":\"" + AppIDs.PackageBundleID + "\",\"purchase_token\":\"" + purchase.purchaseToken + "\"}";

		double offer_usd_price;
		if(!double.TryParse(m_active_transaction.Offer.USDPrice, out offer_usd_price))
		{
			offer_usd_price = 0;
		}

		// Get purchase price in micros
		long micros_price;
		try
		{
			micros_price = System.Convert.ToInt64(offer_usd_price * MICROS_CONVERSION_FACTOR);
		}
		catch (System.Exception)
		{
			micros_price = 0;
		}

		Leanplum.TrackGooglePlayPurchase(m_active_transaction.Offer.Name, micros_price, "USD", bundle_string, purchase.signature);

		add_receipt_metrics_to_active_transaction(purchase);

		bundle_string = CryptoUtilities.gc_rc4_encrypt(purchase.productId, bundle_string);
		validate_receipt(bundle_string, purchase.productId, m_active_transaction, IAPReceiptValidator.Platforms.Google);
	}

	private void add_receipt_metrics_to_active_transaction(GooglePurchase purchase)
	{
		if(m_active_transaction == null)
		{
			return;
		}

		Dictionary<string, string> receipt_metrics = new Dictionary<string, string>()
		{
			{ "OrderID", purchase.orderId },
			{ "PackageName", purchase.packageName },
			{ "ProductID", purchase.productId },
			{ "PurchaseTime", purchase.purchaseTime.ToString() },
		};

		if(m_active_transaction.AdditionalMetrics == null)
		{
			m_active_transaction.AdditionalMetrics = receipt_metrics;
		}
		else
		{
			foreach(KeyValuePair<string, string> pair in receipt_metrics)
			{
				if(m_active_transaction.AdditionalMetrics.ContainsKey(pair.Key))
				{
				}

				m_active_transaction.AdditionalMetrics[pair.Key] = pair.Value;
			}
		}
	}
}
