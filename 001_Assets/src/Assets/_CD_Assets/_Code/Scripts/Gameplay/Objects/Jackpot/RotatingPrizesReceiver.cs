/*
 * Applies the shared prize tilt to this transform every frame.
 */
using UnityEngine;

public class RotatingPrizesReceiver : MonoBehaviour 
{
	private void Update()
	{
		transform.rotation = Quaternion.Euler(RotatingPrizes.PrizeRotation);
	}
}
