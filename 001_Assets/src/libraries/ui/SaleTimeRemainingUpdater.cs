/*
 * Keeps sale countdowns updated by calling ProductSaleManager on a repeating timer that is driven
 * from Update.
 */
using UnityEngine;

public class SaleTimeRemainingUpdater : MonoBehaviour
{
	[SerializeField]
	private float update_interval_seconds = 1f;

	/// <summary>
	/// Static, so every instance shares one timer.
	/// </summary>
	private static Timer s_update_heartbeat_timer = new Timer(null, null);

	private void Awake()
	{
		s_update_heartbeat_timer.init_repeating_timer(update_interval_seconds, null);
		s_update_heartbeat_timer.subscribe_expiration_listener(heartbeat_listener);
		// Called once right away, so the sale time is current without waiting one interval.
		heartbeat_listener();
	}

	private void heartbeat_listener()
	{
		ProductSaleManager.update_time_remaining_on_sale();
	}

	private void Update()
	{
		s_update_heartbeat_timer.update();
	}
}
