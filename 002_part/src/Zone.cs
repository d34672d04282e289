/*
 * Declares six serializable zone values; Block and Block2 are separate members.
 */
using UnityEngine;

[System.Serializable]
public enum Zone {
	Inside, Outside, Ignore, Block, Block2, None
}
