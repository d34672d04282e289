/*
 * Lists seven serializable touch texture keys, from btnUse through btnZoom.
 */
using UnityEngine;

[System.Serializable]
public enum TouchTex
{
	btnUse,
	btnJump,
	btnRedPortal,
	btnGreenPortal,
	btnSlowMotion,
	rotationCube,
	btnZoom
}
