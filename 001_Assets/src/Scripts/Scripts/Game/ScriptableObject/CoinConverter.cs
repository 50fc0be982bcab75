/*
 * Replaces a Basic coin already on the field with a new coin from a given prefab, at the same
 * position and rotation. The target is either the coin nearest a point or a random one. Random
 * picks avoid coins whose x position is beyond 0.75 on either side by searching forward from the
 * rolled index. After a successful swap the old coin is destroyed, a sound may play through the
 * Sound passed to init, and on_special_coin_spawned_event reports the new coin's type, group and
 * spawn type.
 */
using UnityEngine;

public class CoinConverter : MonoBehaviour
{
  private const int COIN_SEARCH_MAX_LOOP_FAILSAFE = 20;
  private const float COIN_ON_EDGE_TX_THRESHOLD = 0.75f;

  /// <summary>
  /// Separate from Coin.on_special_coin_spawned_event: this one fires for every conversion,
  /// whatever the new coin's group.
  /// </summary>
  public static event System.Action<string, string, Coin.CoinSpawnType> on_special_coin_spawned_event;

  private static Sound s_sound = null;

  public static void init(Sound sound)
  {
    s_sound = sound;
  }

  private static GameObject find_coin_not_on_edge(int original_index, int num_coins)
  {
    // Steps forward from the rolled index, wrapping to 0, for at most 20 tries, and stops early on
    // returning to the start. Example: with five coins and start 3, it checks 4, 0, 1, 2, and
    // returns null when all are on the edge.
    int new_index = original_index;
    
    for (int i = 0; i < COIN_SEARCH_MAX_LOOP_FAILSAFE; ++i)
    {
      new_index++;
      if (new_index >= num_coins)
      {
        new_index = 0;
      }
      if (new_index == original_index)
      {
        break;
      }

      ItemCollectable coinCollectable = MonoBehaviourSingleton<ItemStorage>.Instance.get_item_by_index(new_index, "Coin", "Basic");
      GameObject other_coin = coinCollectable.gameObject;
      if (Mathf.Abs(other_coin.transform.position.x) > COIN_ON_EDGE_TX_THRESHOLD)
      {
        continue;
      }

      return other_coin;
    }

    return null;
  }

  private static GameObject get_closest_coin_to_point(Vector3 point)
  {
    // Coins farther than 10000 units from the point are never chosen.
    float min_distance = 10000f;
    GameObject closest_coin = null;

    foreach (ItemCollectable item in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
    {
      if (item == null)
      {
        continue;
      }
      if (item.SystemId != "Coin" || item.GroupId != "Basic")
      {
        continue;
      }

      float d = Vector3.Distance(point, item.gameObject.transform.position);
      if (d < min_distance)
      {
        min_distance = d;
        closest_coin = item.gameObject;
      }
    }

    return closest_coin;
  }

  public static void convert_closest_coin_to_specific_special(Vector3 point, GameObject coin_prefab, bool play_sfx, Coin.CoinSpawnType spawn_type = Coin.CoinSpawnType.Normal, int ftue_index = -1)
  {
    GameObject coin_to_convert = get_closest_coin_to_point(point);
    if (coin_to_convert == null)
    {
      return;
    }

    convert_coin_to_special(coin_to_convert, coin_prefab, play_sfx, spawn_type, ftue_index);
  }

  private static GameObject get_random_coin_to_convert()
  {
    int coins_on_field = MonoBehaviourSingleton<ItemStorage>.Instance.count_items("Coin", "Basic");
    if (coins_on_field == 0)
    {
      return null;
    }

    // Integer Random.Range excludes the upper bound, so the index runs from 0 to coins_on_field -
    // 1.
    int coin_to_convert = UnityEngine.Random.Range(0, coins_on_field);
    ItemCollectable coinCollectable = MonoBehaviourSingleton<ItemStorage>.Instance.get_item_by_index(coin_to_convert, "Coin", "Basic");
    if (coinCollectable == null)
    {
      return null;
    }

    GameObject coin_obj = coinCollectable.gameObject;
    return (Mathf.Abs(coin_obj.transform.position.x) <= COIN_ON_EDGE_TX_THRESHOLD) ? coin_obj : find_coin_not_on_edge(coin_to_convert, coins_on_field);
  }

  public static void convert_random_coin_to_specific_special(GameObject coin_prefab, bool play_sfx = true, Coin.CoinSpawnType spawn_type = Coin.CoinSpawnType.Normal)
  {
    GameObject coin_to_convert = get_random_coin_to_convert();
    if (coin_to_convert == null)
    {
      return;
    }

    convert_coin_to_special(coin_to_convert, coin_prefab, play_sfx, spawn_type);
  }

  public static Coin convert_coin_to_special(GameObject coin_to_convert, GameObject coin_prefab, bool play_sfx, Coin.CoinSpawnType spawn_type, int ftue_index = -1)
  {
    Transform transform = coin_to_convert.transform;
    // Sparkle is on and force_box_collider is false, so the new coin never takes the box-collider
    // path.
    Coin new_coin = Coin.spawn(coin_prefab, transform.position, transform.rotation, spawn_type, true, false, ftue_index);
    if (new_coin == null)
    {
      // If the new coin cannot be made, the old one stays and is returned, read through
      // GetComponent.
      return coin_to_convert.GetComponent<Coin>();
    }

    // Destroyed only after the replacement exists, so a failed spawn never leaves a gap.
    MonoBehaviourSingleton<ItemStorage>.Instance.destroy_coin(coin_to_convert);

    if (play_sfx)
    {
      s_sound.play_sfx(Sound.SoundFX.CreateSpecialCoin);
    }

    if (on_special_coin_spawned_event != null)
    {
      on_special_coin_spawned_event(new_coin.CoinType, new_coin.GroupId, spawn_type);
    }

    return new_coin;
  }
}
