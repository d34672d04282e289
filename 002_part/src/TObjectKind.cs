/*
 * Enumerates fifteen serializable object kinds, from TButton through TPortal and TAngryBird.
 */
using UnityEngine;

[System.Serializable]
public enum TObjectKind
{
	TButton, TSwitcher, TJumper,
	TCube, TLaserCube, TTurret, TCubeGenerator,
	TPlatform, TEnergieTool, TPlayer,
	TLaser, TLaserAcceptor, TLaserFlasher,
	TPortal, TAngryBird
}
