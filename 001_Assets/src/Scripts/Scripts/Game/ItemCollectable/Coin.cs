/*
 * A physics coin that can be collected. Coin.spawn is the factory: it instantiates a prefab, picks
 * which collider the coin keeps, records how the coin was spawned, runs its OnSpawn activators,
 * registers it with ItemStorage and announces coins outside the Basic group. Other methods start
 * short coroutines that change the rigidbody drag, the collider's physic material or a particle
 * emitter for a fixed time and then put the old value back. A static table maps coin type names to
 * legacy integer indices and back.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class Coin : ItemCollectable
{
  private const float LOW_END_DEVICE_GOLD_COIN_SCALE = 1.15f;

  private const float SPARKLE_EMISSION_DURATION = 2.0f;
  private const float SPARKLE_PARTICLE_LIFETIME = 2.0f;

  private const float TEMPORARY_INCREASED_DRAG = 15.0f;

  private const float COIN_SHOWER_DRAG_INCREASE = 2.0f;
  private const float COIN_SHOWER_DRAG_INCREASE_BONUS_COIN = 1.0f;
  private const float COIN_SHOWER_EMITTER_NUM_EMISSIONS = 30;

  private const float TEMPORARY_DRAG_INCREASE_DURATION = 1.0f;
  private const float WAIT_SHOWER_PLAY_EMITTER_FX = 1.0f;
  private const float WAIT_SHOWER_DRAG_CHANGE = .4f;

  /// <summary>
  /// Chance, in percent, that spawn keeps the box collider when the caller forces neither collider.
  /// Random.Range(0, 100) yields 0 to 99 and the test is &lt;=, so 21 of the 100 values pass.
  /// </summary>
  private const int BOX_COLLIDER_DROP_PERCENTAGE = 20;
  
  [SerializeField] private ParticleEmitter m_emitter_fx = null;
  
  [SerializeField] private string m_type = "Gold";
  [SerializeField] private float m_giant_coin_landing_velocity_iphone_tweak = 0.3f;
  /// <summary>
  /// Set only by enable_box_collider; until then the friction methods do nothing.
  /// </summary>
  private Collider m_collider;
  [SerializeField] private PlatformInt m_shake_points = null;
  [SerializeField] private PhysicMaterial m_coin_landing_decreased_friction_physic_material = null;
  [SerializeField] private int m_cost_to_drop = 1;
  private Rigidbody m_rigid_body = null;
  private bool m_has_landed = false;
  private CoinSpawnType m_spawn_type = CoinSpawnType.Normal;

  public enum CoinSpawnType
  {
    Normal,
    SilverBonus,
    GiftEffect,
    ShowerEffect,
    Reward,
    GiantCoinBonus,
    BurstEffect,
    ShakeCannon,
    Legacy,
    DEBUG,
    FTUE,
    EffectBox,
    GhostHuntReward,
    FullMoonTransform
  }

  public string CoinType { get { return m_type; } }
  public bool IsCategoryBasicCoin { get { return this.GroupId == "Basic"; } }
  public bool IsCategoryXpCoin { get { return this.GroupId == "XP"; } }
  public bool HasLanded { get { return m_has_landed; } set { m_has_landed = value; } }
  public int ShakePoints { get { return m_shake_points.Value; } }
  public int CostToDrop { get { return m_cost_to_drop; } }
  public CoinSpawnType SpawnType { get { return m_spawn_type; } }

  protected override void Awake()
  {
    base.Awake();
    m_rigid_body = this.GetComponent<Rigidbody>();
  }

  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  private void validity_checks()
  {
    if (m_shake_points == null)
    {
      Debug.LogError("m_shake_points not hooked up!", this);      
    }

    if (m_coin_landing_decreased_friction_physic_material == null)
    {
      Debug.LogError("m_coin_landing_decreased_friction_physic_material not hooked up!", this);      
    }
  }

  private static readonly string[] s_types_by_index = new string[]
  {
     "Gold",
     "Blue",
     "Red",
     "Teal",
     "Silver",
     "Orange",
     "GameCenter",
     "XP15",
		 "XP30",
     "XP50",
     "XP75",
     "XP100",
     "Giant",
     "XP125",
     "XP150",
     "XP200",
     "SilverBurst",
  };

  public static event System.Action<Coin> on_special_coin_spawned_event = null;

  public void temporarily_decrease_friction(float duration_in_seconds)
  {
    StartCoroutine(temporarily_decrease_friction_coroutine(duration_in_seconds));
  }

  private IEnumerator temporarily_decrease_friction_coroutine(float duration_in_seconds)
  {
    if (m_collider == null)
    {
      yield break;
    }

    // Keeps the shared material so the same one is put back after the timed swap.
    PhysicMaterial original_physics_material = m_collider.sharedMaterial;

    set_collider_physic_material(m_coin_landing_decreased_friction_physic_material);

    yield return new WaitForSeconds(duration_in_seconds);

    set_collider_physic_material(original_physics_material);
  }

  public void set_collider_physic_material(PhysicMaterial physic_material)
  {
    if (m_collider == null)
    {
      return;
    }

    // Compared against sharedMaterial so an unchanged material is not assigned again.
    if (m_collider.sharedMaterial != physic_material)
    {
      m_collider.material = physic_material;
    }
  }

  private void set_spawn_type(CoinSpawnType spawn_type)
  {
    m_spawn_type = spawn_type;
  }

  public void arrive_from_shower(bool bonus_coin)
  {
    StartCoroutine(arrive_from_shower_coroutine(bonus_coin));
  }
  
  private IEnumerator arrive_from_shower_coroutine(bool bonus_coin)
  {
    // Drag is raised and later lowered by the same amounts rather than saved and restored, so
    // other drag changes made in between are kept. A bonus coin falls with 3 extra drag instead of
    // 2.
    m_rigid_body.drag += COIN_SHOWER_DRAG_INCREASE;
    if (bonus_coin) 
    {
      m_rigid_body.drag += COIN_SHOWER_DRAG_INCREASE_BONUS_COIN;
    }
    
    float previous_min_emissions = 0f;
    float previous_max_emissions = 0f;
    
    if (m_emitter_fx != null) 
    {
      m_emitter_fx.emit = true;
      m_emitter_fx.useWorldSpace = true;
      previous_min_emissions = m_emitter_fx.minEmission;
      previous_max_emissions = m_emitter_fx.maxEmission;
      // Min and max are both forced to 30 while the shower trail plays. The old pair is put back
      // 0.4 seconds after emission stops.
      m_emitter_fx.minEmission = COIN_SHOWER_EMITTER_NUM_EMISSIONS;
      m_emitter_fx.maxEmission = COIN_SHOWER_EMITTER_NUM_EMISSIONS;
    }
    yield return new WaitForSeconds(WAIT_SHOWER_PLAY_EMITTER_FX);
    
    if (m_emitter_fx != null) 
    {
      m_emitter_fx.emit = false;
    }
    
    m_rigid_body.drag -= COIN_SHOWER_DRAG_INCREASE;
    if (bonus_coin) 
    {
      m_rigid_body.drag -= COIN_SHOWER_DRAG_INCREASE_BONUS_COIN;
    }

    yield return new WaitForSeconds(WAIT_SHOWER_DRAG_CHANGE);
    if (m_emitter_fx != null)
    {
      m_emitter_fx.useWorldSpace = false;
      m_emitter_fx.minEmission = previous_min_emissions;
      m_emitter_fx.maxEmission = previous_max_emissions;
    }
  }
  
  public void temporarily_increase_drag()
  {
    StartCoroutine(temporarily_increase_drag_coroutine());
  }

  private IEnumerator temporarily_increase_drag_coroutine()
  {
    // Unlike the shower, this sets an absolute drag of 15 and after one second writes back the
    // value captured here.
    float original_drag = m_rigid_body.drag;
    m_rigid_body.drag = TEMPORARY_INCREASED_DRAG;
    yield return new WaitForSeconds(TEMPORARY_DRAG_INCREASE_DURATION);

    m_rigid_body.drag = original_drag;
  }

  public void sparkle()
  {
    StartCoroutine(sparkle_coroutine());
  }

  private IEnumerator sparkle_coroutine()
  {
    if (m_emitter_fx == null)
    {
      yield break;
    }

    m_emitter_fx.emit = true;

    yield return new WaitForSeconds(SPARKLE_EMISSION_DURATION);

    // Re-checked after each wait because the emitter may be destroyed in the meantime, and Unity
    // objects compare equal to null once destroyed.
    if (m_emitter_fx == null)
    {
      yield break;
    }

    m_emitter_fx.emit = false;

    // Waits for the particles already emitted to live out their lifetime before the emitter object
    // is destroyed. Afterwards m_emitter_fx reads as null, so the shower effect skips it.
    yield return new WaitForSeconds(SPARKLE_PARTICLE_LIFETIME);

    if (m_emitter_fx == null)
    {
      yield break;
    }

    Destroy(m_emitter_fx.gameObject);
  }

  /// <summary>
  /// Linear search over the 17 names; an unknown name returns 0, the same index as Gold. Example:
  /// Silver gives 4.
  /// </summary>
  public static int type_to_legacy_index(string type_in)
  {
    int count = s_types_by_index.Length;
    for (int i = 0; i < count; ++i)
    {
      if (type_in == s_types_by_index[i])
      {
        return i;
      }
    }
    return 0;
  }
  
  public static string legacy_index_to_type(int index_in)
  {
    // No range check: indices outside 0 to 16 throw IndexOutOfRangeException.
    return s_types_by_index[index_in];
  }

  public void do_giant_coin_landing_effects()
  {
    StartCoroutine(do_giant_coin_landing_effects_coroutine());
  }

  private IEnumerator do_giant_coin_landing_effects_coroutine()
  {
    // Only on iPhone: after the current frame ends, the tweak value (0.3 by default) is added to
    // the z velocity.
    if (Platforms.platform == Platform.Iphone)
    {
      yield return new WaitForEndOfFrame();
      Vector3 velocity = m_rigid_body.velocity;
      velocity.z += m_giant_coin_landing_velocity_iphone_tweak;
      m_rigid_body.velocity = velocity;
    }
  }

  public void enable_box_collider(bool enabled)
  {
    BoxCollider bc = GetComponent<BoxCollider>();
    MeshCollider mc = GetComponent<MeshCollider>();
    
    // The collider is chosen once; after m_collider is set, later calls return at once. If neither
    // branch below applies, m_collider stays null and a later call can try again.
    if (m_collider != null)
    {
      return;
    }
    
    // Box path: the mesh collider is removed and an empty ItemId becomes Box. Mesh path: the box
    // collider is disabled before Destroy, because Destroy only takes effect at the end of the
    // frame, and a Basic coin's ItemId is cleared.
    if (enabled && bc != null)
    {
      bc.enabled = true;
      if (mc != null)
      {
        Destroy(mc);
      }
      m_collider = bc;
      if (string.IsNullOrEmpty(this.ItemId))
      {
        this.ItemId = "Box";
      }
    }
    else if (mc != null) 
    {
      mc.enabled = true;
      if (bc != null) 
      {
        bc.enabled = false;
        Destroy( bc );
      }
      m_collider = mc;
      if (this.GroupId == "Basic")
      {
        this.ItemId = string.Empty;
      }
    }
  }

  public bool uses_box_collider()
  {
    BoxCollider bc = GetComponent<BoxCollider>();
    if (bc != null)
    {
      return bc.enabled;
    }
    return false;
  }

  /// <summary>
  /// Returns null, rather than throwing, for a missing prefab or a failed instantiate. It also
  /// returns null for a prefab without a Coin component, and destroys that instance.
  /// </summary>
  public static Coin instantiate_coin(GameObject coin_prefab, Vector3 location, Quaternion rotation)
  {
    if (coin_prefab == null)
    {
      return null;
    }

    GameObject coin_object = Instantiate(coin_prefab, location, rotation) as GameObject;

    if (coin_object == null)
    {
      return null;
    }
    
    coin_object.transform.localScale = coin_prefab.transform.localScale;

    Coin coin = coin_object.GetComponent<Coin>();
    if (coin == null)
    {
      Destroy(coin_object);
      return null;
    }

    return coin;
  }

  public static Coin spawn(GameObject coin_prefab, Vector3 location, Quaternion rotation, CoinSpawnType spawn_type, bool has_sparkle = false, bool ? force_box_collider = null, int ftue_index = -1)
  {
    Coin coin = instantiate_coin(coin_prefab, location, rotation);

    if (coin == null)
    {
      return null;
    }

    // A value of true or false forces the collider choice; null leaves it to the 21 percent roll.
    if (force_box_collider != null)
    {
      coin.enable_box_collider((bool)force_box_collider);
    }
    else
    {
      coin.enable_box_collider((UnityEngine.Random.Range(0, 100) <= BOX_COLLIDER_DROP_PERCENTAGE));
    }

    coin.set_spawn_type(spawn_type);

    coin.FTUEIndex = ftue_index;

    if (has_sparkle) 
    {
      coin.sparkle();
    }

    // Activators fire before the coin is added to ItemStorage. The special-coin event comes last,
    // and only for coins whose GroupId is not Basic.
    Activator.activate_all_activators(coin, Activator.TriggerType.OnSpawn);

    coin.HasLanded = false;

    MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(coin);

    if (!coin.IsCategoryBasicCoin && on_special_coin_spawned_event != null)
    {
      on_special_coin_spawned_event(coin);
    }

    return coin;
  }
}
