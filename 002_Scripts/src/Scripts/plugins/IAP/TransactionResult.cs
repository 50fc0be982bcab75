//The state of a purchase. A purchase is Ongoing from the moment it is made until the store answers;
//Pending is the name IAPOffer waits on for that same state.
public enum TransactionResult
{
	Ongoing,
	Pending = Ongoing,
	Successful,
	Failed
}
