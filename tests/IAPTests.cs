using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LeanplumSDK;
using UnityEngine;
using Xunit;

// Google Play as it answers a player who pays: here, among the tests alone.
public class PaidGoogleStore : GoogleIABStore
{
	public List<GooglePurchase> m_owned = new List<GooglePurchase>();
	public bool m_hold_purchases;

	public static GooglePurchase purchase_of(string sku)
	{
		return new GooglePurchase { productId = sku, orderId = "order-" + sku, packageName = "com.example.game", purchaseToken = "token-" + sku, purchaseTime = 1700000000, signature = "signature", originalJson = "{}" };
	}

	public override void query_inventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = skus.Select(x => new GoogleSkuInfo { productId = x, price = "1,50 €", priceAmountMicros = 1500000, priceCurrencyCode = "EUR" }).ToList();
		GoogleIABManager.queryInventorySucceeded(m_owned.ToList(), infos);
	}

	public override void purchase(string sku)
	{
		if (m_hold_purchases)
			return;
		GooglePurchase bought = purchase_of(sku);
		m_owned.Add(bought);
		GoogleIABManager.purchaseSucceeded(bought);
	}

	public override void consume(string sku)
	{
		GooglePurchase owned = m_owned.Find(x => x.productId == sku);
		if (owned == null)
		{
			base.consume(sku);
			return;
		}
		m_owned.Remove(owned);
		GoogleIABManager.consumePurchaseSucceeded(owned);
	}
}

public class IAPTests
{
	private const string STARTER_PACK = "pack.starter.a";
	private const string COINS = "currency.primary.variant.one";

	private static List<string> s_failures = new List<string>();

	private static IIAPPlatform start_store(GoogleIABStore store)
	{
		TestGame.fresh_launch();
		TestGame.start_game_server();
		GoogleIAB.Store = store;
		s_failures.Clear();
		IIAPPlatform platform = IAPManager.Instance.Platform;
		platform.on_purchase_failed_event += s_failures.Add;
		return platform;
	}

	[Fact]
	public void Unpaid_purchases_fail_with_the_stores_reason()
	{
		IIAPPlatform platform = start_store(new GoogleIABStore());
		EngineHost.run_for(0.5f);
		Assert.True(platform.Initialized);
		Assert.True(platform.ReadyForPurchases);

		Assert.Null(IAPManager.Instance.purchase_offer("PrimaryCurrencyTierOne"));
		ITransactionInfo transaction = IAPManager.Instance.purchase_offer("PrimaryCurrencyTier1");
		Assert.Equal(TransactionResult.Ongoing, transaction.Status);
		EngineHost.step(0.1f);
		Assert.Equal(TransactionResult.Failed, transaction.Status);
		Assert.Equal(GoogleIABStore.UNPAID_ERROR, transaction.Error);
		Assert.Equal(new[] { GoogleIABStore.UNPAID_ERROR }, s_failures);
		Assert.Null(platform.OngoingTransaction);
	}

	[Fact]
	public void One_purchase_at_a_time_and_only_when_ready()
	{
		PaidGoogleStore store = new PaidGoogleStore { m_hold_purchases = true };
		IIAPPlatform platform = start_store(store);
		EngineHost.run_for(0.5f);
		ITransactionInfo held = IAPManager.Instance.purchase_offer("PrimaryCurrencyTier1");
		ITransactionInfo second = IAPManager.Instance.purchase_offer("PrimaryCurrencyTier2");
		Assert.Same(held, platform.OngoingTransaction);
		Assert.Equal(TransactionResult.Ongoing, held.Status);
		Assert.Equal("A transaction was already active; only one transaction can be queued at a time", s_failures.Single());

		TestGame.fresh_launch();
		GoogleIAB.Store = store;
		s_failures.Clear();
		IAPManager.Instance.Platform.on_purchase_failed_event += s_failures.Add;
		IAPManager.Instance.purchase_offer("PrimaryCurrencyTier1");
		Assert.Equal("A transaction was queued when purchases were unavailable", s_failures.Single());
	}

	[Fact]
	public void Paid_inventory_restores_and_consumes_then_a_purchase_completes()
	{
		PaidGoogleStore store = new PaidGoogleStore();
		store.m_owned.Add(PaidGoogleStore.purchase_of(STARTER_PACK));
		store.m_owned.Add(PaidGoogleStore.purchase_of(COINS));
		IIAPPlatform platform = start_store(store);
		List<string> unlocked = new List<string>();
		IAPOffer.OnOfferUnlockedEvent += x => unlocked.Add(x.OfferID);
		EngineHost.run_for(0.5f);

		IAPOffer coins = IAPManager.Instance.get_offer_by_offer_id(COINS);
		Assert.Equal("1,50 €", coins.Price);
		Assert.Equal(1.5, coins.PriceInLocalCurrency);
		Assert.Equal("EUR", coins.CurrencyCode);
		Assert.True(IAPManager.Instance.MadePurchaseEver);
		Assert.Equal(1, PlayerPrefs.GetInt("IAPOffer::Entitlement::StarterPackA"));
		Assert.Equal(new[] { COINS }, unlocked);
		Assert.DoesNotContain(store.m_owned, x => x.productId == COINS);
		Assert.True(platform.ReadyForPurchases);

		ITransactionInfo transaction = IAPManager.Instance.purchase_offer("PremiumCurrencyTier1", new Dictionary<string, string> { { "Screen", "Shop" } });
		EngineHost.step(0.1f);
		Assert.Equal(TransactionResult.Ongoing, transaction.Status);
		Assert.Contains("PremiumCurrencyTier1", Leanplum.Purchases);
		EngineHost.step(0.1f);
		Assert.Equal(TransactionResult.Successful, transaction.Status);
		Assert.DoesNotContain(store.m_owned, x => x.productId != STARTER_PACK);
	}

	private class Validator : IAPReceiptValidator
	{
		public Validator() : base("receipt-1", "sku-1", Platforms.Google) { }

		public void answer(Hashtable response)
		{
			process_server_response(response);
		}
	}

	[Fact]
	public void The_store_server_refuses_the_receipt_and_the_player_is_marked()
	{
		TestGame.fresh_launch();
		TestGame.start_game_server();
		ABTestManager.Instance.initialize("advertiser-1");
		Validator validator = new Validator();
		IAPReceiptValidator answered = null;
		validator.m_call_finished += x => answered = (IAPReceiptValidator)x;
		Assert.True(validator.invoke_api_action());

		Hashtable verify = (Hashtable)validator.Data["verify"];
		Assert.Equal(new[] { "build", "code", "platform_id", "product_id", "receipt", "timestamp", "uuid" }, verify.Keys.Cast<string>().OrderBy(x => x));
		Assert.Equal(2, verify["platform_id"]);
		Assert.Equal(DeviceUtilities.get_vendor_id() + ":" + verify["timestamp"], CryptoUtilities.gc_rc4_decrypt(CryptoUtilities.encrypt_key(), (string)verify["code"]));

		TestGame.run_until(() => answered != null, 30);
		Assert.False(answered.Valid);
		Assert.False(answered.ServerValidated);
		Assert.Equal(IAPReceiptValidator.VerificationCodes.Invalidated, answered.ServerCode);

		validator.answer(new Hashtable { { GCServerCall.ERROR_STR_KEY, "down" }, { GCServerCall.ERROR_CODE, -1 } });
		Assert.True(validator.Valid);
		Assert.False(validator.ServerValidated);
		Hashtable wrong_code = new Hashtable { { "verify", new Hashtable { { "code", CryptoUtilities.gc_rc4_encrypt(CryptoUtilities.encrypt_key(), "other") }, { "status", 42001.0 } } } };
		validator.answer(new Hashtable { { GCServerCall.SUCCESS_KEY, true }, { GCServerCall.DATA_KEY, wrong_code } });
		Assert.True(validator.Valid);
		Assert.False(validator.ServerValidated);
	}

	[Fact]
	public void A_refused_purchase_is_tracked_and_sets_the_cheater_attribute()
	{
		start_store(new PaidGoogleStore());
		EngineHost.run_for(0.5f);
		Metrics.init("advertiser-1");
		ABTestManager.Instance.initialize("advertiser-1");
		IAPManager.Instance.purchase_offer("PremiumCurrencyTier2", new Dictionary<string, string> { { "Screen", "Shop" } });
		TestGame.run_until(() => Leanplum.UserAttributes.ContainsKey("Cheater"), 30);
		Assert.Equal("Invalidated", Leanplum.UserAttributes["Cheater"]);

		string tracked = TestGame.tracked_events().Single(x => x.Key == "Monetization:IAP:PurchaseCompleted").Value;
		Assert.Contains("\"Valid\":\"False\"", tracked);
		Assert.Contains("\"Offer\":\"PremiumCurrencyTier2\"", tracked);
		Assert.Contains("\"Screen\":\"Shop\"", tracked);
		Assert.Contains("\"OrderID\":\"order-currency.premium.variant.nine\"", tracked);
	}

	public class TestSale : IAPSale
	{
		public List<string> m_calls = new List<string>();

		public override bool should_activate() { return true; }
		protected override void activate_internal() { m_calls.Add("activate"); }
		protected override void deactivate_internal() { m_calls.Add("deactivate"); }
	}

	private static TestSale sale(string[] to_disable, string[] to_enable)
	{
		TestSale sale = new GameObject("Sale").AddComponent<TestSale>();
		typeof(IAPSale).GetField("m_sales_to_disable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sale, to_disable.ToList());
		typeof(IAPSale).GetField("m_sales_to_enable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sale, to_enable.ToList());
		return sale;
	}

	[Fact]
	public void A_sale_switches_offers_and_refuses_unknown_or_overlapping_names()
	{
		TestGame.fresh_launch();
		IAPOffer regular = IAPManager.Instance.get_offer_by_name("PrimaryCurrencyTier1");
		IAPOffer on_sale = IAPManager.Instance.get_offer_by_name("PrimaryCurrencyTier1Sale");

		TestSale good = sale(new[] { "PrimaryCurrencyTier1" }, new[] { "PrimaryCurrencyTier1Sale" });
		good.activate();
		Assert.False(regular.OfferEnabled);
		Assert.True(on_sale.OfferEnabled);
		good.deactivate();
		Assert.True(regular.OfferEnabled);
		Assert.False(on_sale.OfferEnabled);
		Assert.Equal(new[] { "activate", "deactivate" }, good.m_calls);

		TestSale unknown = sale(new[] { "PrimaryCurrencyTier1" }, new[] { "NoSuchOffer" });
		unknown.activate();
		TestSale overlapping = sale(new[] { "PrimaryCurrencyTier1" }, new[] { "PrimaryCurrencyTier1" });
		overlapping.activate();
		Assert.True(regular.OfferEnabled);
		Assert.Empty(unknown.m_calls.Concat(overlapping.m_calls));
	}
}
