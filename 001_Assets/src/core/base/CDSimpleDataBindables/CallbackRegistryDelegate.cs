using UnityEngine;

/// <summary> A named callback of a CallbackRegistry: the index and the touched object. </summary>
public delegate void CallbackRegistryDelegate(int index, GameObject game_object);
