/*
 * Raises `on_collection_event` for each enabled collider entering the trigger that carries an
 * ItemCollectable. It plays the collection effect only when one is assigned and not already alive,
 * so overlapping collections don't restart it.
 */
using System;
using UnityEngine;

public class DetectorCollection : MonoBehaviour
{
  [SerializeField]
  private ParticleSystem m_item_collection_fx;

  public static event System.Action<ItemCollectable> on_collection_event;

  private void OnTriggerEnter(Collider collider)
  {
    if (!collider.enabled)
      return;
    ItemCollectable component = collider.GetComponent<ItemCollectable>();
    if (component == null)
      return;
    if (DetectorCollection.on_collection_event != null)
      DetectorCollection.on_collection_event(component);
    if (this.m_item_collection_fx == null || this.m_item_collection_fx.IsAlive(true))
      return;
    this.m_item_collection_fx.Play();
  }
}
