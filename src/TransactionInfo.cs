using System.Collections.Generic;

public enum TransactionResult
{
	Ongoing,
	Successful,
	Failed
}

public interface ITransactionInfo
{
	TransactionResult Status { get; }
	IAPOffer Offer { get; }
	string Error { get; }
}

// One purchase of an offer and where it stands.
public class TransactionInfo : ITransactionInfo
{
	public TransactionResult Status { get; set; }
	public IAPOffer Offer { get; set; }
	public Dictionary<string, string> AdditionalMetrics { get; set; }
	public string Error { get; set; }
}

public class TransactionInfoGoogle : TransactionInfo
{
	public GoogleSkuInfo SKUInfo { get; set; }
}
