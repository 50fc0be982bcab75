using System.Collections.Generic;

//The state of one purchase (TransactionInfo), as IAPOffer follows it until the store answers.
public interface ITransactionInfo
{
	TransactionResult Status { get; }
	string Error { get; }
	Dictionary<string, string> AdditionalMetrics { get; }
}
