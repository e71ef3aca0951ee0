// Stands in for the Google Analytics V4 plug-in's transaction hit: holds the fields the game sets.
public class TransactionHitBuilder
{
	public string transactionID = string.Empty;
	public string affiliation = string.Empty;
	public double revenue;
	public double tax;
	public double shipping;

	public TransactionHitBuilder SetTransactionID(string transactionID) { this.transactionID = transactionID; return this; }
	public TransactionHitBuilder SetAffiliation(string affiliation) { this.affiliation = affiliation; return this; }
	public TransactionHitBuilder SetRevenue(double revenue) { this.revenue = revenue; return this; }
	public TransactionHitBuilder SetTax(double tax) { this.tax = tax; return this; }
	public TransactionHitBuilder SetShipping(double shipping) { this.shipping = shipping; return this; }

	public override string ToString()
	{
		return "transaction " + transactionID + " " + affiliation + " revenue=" + revenue + " tax=" + tax + " shipping=" + shipping;
	}
}
