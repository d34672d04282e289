/*
 * Draws the player icon 0.2 units above this object among the editor's scene gizmos.
 */
using UnityEngine;
using System;

[Serializable]
public class FpsIcon : MonoBehaviour
{
	public FpsIcon()
	{
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position + new Vector3(0f, 0.2f, 0f), "PlayerIcon.tif");
	}

	public virtual void Main()
	{
	}
}
