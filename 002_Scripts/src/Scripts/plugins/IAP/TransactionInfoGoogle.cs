/*
 * Transaction record for the Google backend, adding the purchased product's SKU details.
 */
using UnityEngine;

public class TransactionInfoGoogle : TransactionInfo
{
	public GoogleSkuInfo SKUInfo { get; set; }
}
