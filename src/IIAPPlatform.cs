using System;
using System.Collections.Generic;

// A store's billing, as IAPManager uses it.
public interface IIAPPlatform
{
	event Action on_initialized_event;
	event Action<IAPOffer> on_purchase_complete_event;
	event Action<string> on_purchase_failed_event;
	event Action<string> on_purchase_initiated_event;

	bool Initialized { get; }
	bool ReadyForPurchases { get; }
	ITransactionInfo OngoingTransaction { get; }

	void init();
	ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics);
	void restore_transactions();
}
