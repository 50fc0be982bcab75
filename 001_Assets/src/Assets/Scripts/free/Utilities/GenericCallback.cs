/*
 * Abstract component base whose subclasses implement one parameterless call action.
 */
using UnityEngine;

public abstract class GenericCallback : MonoBehaviour
{
	// INTERFACE
	public abstract void call();
}
