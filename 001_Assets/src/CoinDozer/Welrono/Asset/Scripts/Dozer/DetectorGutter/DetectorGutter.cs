/*
 * Handles items falling into the gutter trigger. For each enabled ItemCollectable it reuses an
 * idle particle system from a pool that grows lazily up to `m_particle_pool_max`, moves it above
 * the item, restarts it and plays the sound effect. It then raises `on_gutter_event` whether or
 * not an effect played. `Awake` creates the pool list, which the trigger handler relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DetectorGutter : MonoBehaviour
{
  [SerializeField]
  public GameObject m_on_gutter_particle_prefab;
  [SerializeField]
  public float m_particle_offset_y = 1f;
  [SerializeField]
  public int m_particle_pool_max = 10;
  [SerializeField]
  public Sound.SoundFX m_particle_sfx = Sound.SoundFX.WaterSplash;
  private List<ParticleSystem> m_particle_pool;

  public static event System.Action<ItemCollectable> on_gutter_event;

  private void OnTriggerEnter(Collider collider)
  {
    if (!collider.enabled)
      return;
    ItemCollectable component = collider.GetComponent<ItemCollectable>();
    if (component == null)
      return;
    if (this.m_on_gutter_particle_prefab != null)
    {
      ParticleSystem particleSystem = this.m_particle_pool.FirstOrDefault(x => !x.isPlaying);
      // When every pooled effect is playing and the pool is full, no effect or sound plays for
      // this item.
      if (particleSystem == null && this.m_particle_pool.Count < this.m_particle_pool_max)
      {
        // The prefab's local pose is only a starting point; the position is overwritten below
        // before playing.
        GameObject gameObject = UnityEngine.Object.Instantiate(this.m_on_gutter_particle_prefab, this.m_on_gutter_particle_prefab.transform.localPosition, this.m_on_gutter_particle_prefab.transform.localRotation);
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        this.m_particle_pool.Add(particleSystem);
        particleSystem.transform.parent = this.transform;
      }
      if (particleSystem != null)
      {
        Vector3 position = collider.transform.position;
        position.Set(position.x, position.y + this.m_particle_offset_y, position.z);
        particleSystem.transform.position = position;
        // Stopping first restarts an effect from its beginning.
        particleSystem.Stop();
        particleSystem.Play();
        if (this.m_particle_sfx != Sound.SoundFX.None)
          MonoBehaviourSingleton<Sound>.Instance.play_sfx(this.m_particle_sfx, 0.0f);
      }
    }
    if (DetectorGutter.on_gutter_event != null)
      DetectorGutter.on_gutter_event(component);
  }

  private void Awake()
  {
    // The argument only sets initial capacity; the cap is enforced in `OnTriggerEnter`.
    this.m_particle_pool = new List<ParticleSystem>(this.m_particle_pool_max);
  }
}
