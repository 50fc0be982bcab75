/*
 * Registers delegates by name and invokes them by name with an index and a GameObject.
 */
using UnityEngine;

public interface ICallbackRegistry
{
  void register_callback(string name, CallbackRegistryDelegate callback);
  bool call(string name, int index, GameObject game_object);
}
