using System;
using UnityEngine;

/// <summary>
/// One scripted special coin of the first-time user experience: the coin prefab and the board point near which a coin
/// is turned into it.
/// </summary>
[Serializable]
public class FTUECoinSpawn
{
	public GameObject Coin = null;
	public Vector3 SpawnPoint = Vector3.zero;
}
