using UnityEngine;

/// <summary>
/// This is a base class to be used by any IAPOfferAction which when purchased by the player grants them consumable product(consumable can also be 0) in game.
/// E.g. A package of 5 soccer balls is a consumable and Remove Ads is an entitlement granted by purchase, but given no consumables.
/// </summary>
public abstract class IAPOfferActionConsumable : IAPOfferAction
{
}
