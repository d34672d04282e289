/*
 * Declares a serializable enum with three states: Modified, Remove and None.
 */
using UnityEngine;

[System.Serializable]
public enum Status
{
	Modified,
	Remove,
	None,
}
