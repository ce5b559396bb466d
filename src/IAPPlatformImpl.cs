/*
 * Shared purchase flow for store platforms, parameterised by a transaction type T. make_purchase
 * admits one transaction at a time into m_active_transaction and passes it to the subclass's
 * make_purchase_internal. The subclass later reports the outcome through
 * invoke_purchase_complete_event or invoke_purchase_failed_event, which notify listeners and then
 * clear the active slot. invoke_initialized_event must run before purchases are accepted, because
 * it is what sets Initialized and ReadyForPurchases. Receipts go through validate_receipt, and its
 * asynchronous callback, validation_action_completed, records metrics and flags invalid receipts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class IAPPlatformImpl<T> : IIAPPlatform where T : TransactionInfo, new()
{
	/// <summary>
	/// Null means no purchase is in flight, so make_purchase may accept one; the complete and
	/// failed paths reset it to null.
	/// </summary>
	protected T m_active_transaction;

	public event Action on_initialized_event;
	public event Action<IAPOffer> on_purchase_complete_event;
	public event Action<string> on_purchase_failed_event;
	public event Action<string> on_purchase_initiated_event;

	public bool Initialized
	{
		get;
		protected set;
	}

	public bool ReadyForPurchases
	{
		get;
		protected set;
	}

	public ITransactionInfo OngoingTransaction
	{
		get
		{
			return this.m_active_transaction;
		}
	}

	public abstract void init();
	protected abstract void make_purchase_internal(T info);

	public ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics)
	{
		T transaction_info = new T();
		transaction_info.Status = TransactionResult.Ongoing;
		transaction_info.Offer = offer;
		transaction_info.AdditionalMetrics = extra_metrics;

		// The checks run in this order, so an active transaction is reported even when the
		// platform is also not ready. Because transaction_info is a fresh object here, the base
		// failure path leaves the transaction that is already active untouched.
		if (m_active_transaction != null)
		{
			this.invoke_purchase_failed_event(transaction_info, "A transaction was already active; only one transaction can be queued at a time");
		}
		else if(!ReadyForPurchases)
		{
			this.invoke_purchase_failed_event(transaction_info, "A transaction was queued when purchases were unavailable");
		}
		else if(!Initialized)
		{
			this.invoke_purchase_failed_event(transaction_info, "A transaction was queued when the IAPPlatformImpl was not initialized");
		}
		else
		{
			// The slot is claimed before the initiated event and the platform call, so a listener
			// that calls make_purchase again from inside its handler is rejected as already
			// active.
			this.m_active_transaction = transaction_info;
			this.invoke_purchase_initiated_event(offer.OfferID);
			this.make_purchase_internal(transaction_info);
		}

		return transaction_info;
	}

	/**
	 * Restores transactions, if the given platform supports it.
	 */
	public virtual void restore_transactions () {}

	protected virtual void invoke_initialized_event(bool can_make_purchases)
	{
		this.Initialized = true;
		this.ReadyForPurchases = can_make_purchases;

		if(this.on_initialized_event != null)
		{
			this.on_initialized_event();
		}
	}

	/// <summary>
	/// Listeners run first, so OngoingTransaction still returns the finishing transaction inside
	/// their handlers. Afterwards the transaction is marked Successful and the slot is freed. With
	/// no active transaction, only the event fires.
	/// </summary>
	protected virtual void invoke_purchase_complete_event(IAPOffer offer)
	{
		if(this.on_purchase_complete_event != null)
		{
			this.on_purchase_complete_event(offer);
		}

		if(this.m_active_transaction != null)
		{
			this.m_active_transaction.Status = TransactionResult.Successful;
			this.m_active_transaction = default(T);
		}
	}

	protected virtual void invoke_purchase_failed_event(TransactionInfo failed_info, string reason)
	{
		if(this.on_purchase_failed_event != null)
		{
			this.on_purchase_failed_event(reason);
		}

		// Only the failure of the active transaction itself clears the slot; a rejected newcomer
		// from make_purchase does not. An empty reason is stored as "Unknown Error".
		if(this.m_active_transaction != null && m_active_transaction == failed_info)
		{
			this.m_active_transaction.Status = TransactionResult.Failed;
			this.m_active_transaction.Error = (reason != string.Empty) ? (reason) : ("Unknown Error");
			this.m_active_transaction = default(T);
		}
	}

	protected virtual void invoke_purchase_initiated_event(string sku)
	{
		if(this.on_purchase_initiated_event != null)
		{
			this.on_purchase_initiated_event(sku);
		}
	}

	/// <summary>
	/// Results arrive later through validation_action_completed. If invoke_api_action rejects its
	/// input (an empty receipt or SKU, or Platform None), no request is sent and the callback never
	/// runs.
	/// </summary>
	protected void validate_receipt(string receipt, string sku, TransactionInfo transaction_info, IAPReceiptValidator.Platforms platform)
	{
		IAPReceiptValidator validator = new IAPReceiptValidator();
		validator.SKU = sku;
		validator.Receipt = receipt;
		validator.TransactionInfo = transaction_info;
		validator.Platform = platform;

		validator.m_call_finished += this.validation_action_completed;
		validator.invoke_api_action();
	}

	protected void validation_action_completed(object obj)
	{
		IAPReceiptValidator validator = (obj as IAPReceiptValidator);

		#region Metrics
		Dictionary<string, string> receipt_metrics = new Dictionary<string, string>()
		{
			{ "Price", validator.TransactionInfo.Offer.PriceInLocalCurrency.ToString() },
			{ "CurrencyCode", validator.TransactionInfo.Offer.CurrencyCode },
			{ "USDPrice", validator.TransactionInfo.Offer.USDPrice },
			{ "Valid", validator.Valid.ToString() },
			{ "ReturnCode", validator.ServerCode.ToString() },
			{ "Offer", validator.TransactionInfo.Offer.Name }
		};

		// Entries from AdditionalMetrics are added only under new keys. A caller-supplied "Price"
		// or "Valid", for example, is dropped in favour of the value computed above.
		if(validator.TransactionInfo.AdditionalMetrics != null)
		{
			foreach(KeyValuePair<string, string> pair in validator.TransactionInfo.AdditionalMetrics)
			{
				if(receipt_metrics.ContainsKey(pair.Key))
				{
				}
				else
				{
					receipt_metrics.Add(pair.Key, pair.Value);
				}
			}
		}

		Metrics.track_event(new MetricEventData("PurchaseCompleted","Monetization","IAP",receipt_metrics));
		#endregion

		#region Appsflyer
		if(validator.Valid)
		{
			AppsFlyer.track_purchase(validator.TransactionInfo.Offer.USDPrice);
		}
		#endregion

		#region User Attributes
		// An invalid receipt tags the user with the server code name, for example
		// "ProductMismatch" for 42012.
		if(!validator.Valid)
		{
			Dictionary<string, object> user_attributes = new Dictionary<string, object>()
			{
				{ "Cheater", validator.ServerCode.ToString() }
			};

			ABTestManager.Instance.set_user_attributes(user_attributes);
		}
		#endregion
	}
}
