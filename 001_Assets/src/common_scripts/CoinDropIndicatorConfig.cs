/*
 * Holds an inspector flag, on by default, exposed read-only as HasCoinDropLimiter.
 */
using UnityEngine;

public class CoinDropIndicatorConfig : MonoBehaviour
{
	[SerializeField] private bool m_has_coin_drop_limiter = true;
	
	public bool HasCoinDropLimiter
	{
		get { return m_has_coin_drop_limiter; }
	}
}
