/*
 * Scrolls the noise texture, and the main texture unless DontMoveMainTexture is set, horizontally
 * by one texture unit per second of game time.
 */
using System;
using UnityEngine;

[Serializable]
public class MovingNoiseTexture : MonoBehaviour
{
	public bool DontMoveMainTexture;

	public virtual void Update()
	{
		Vector2 vector = new Vector2(Time.time, 0f);
		renderer.material.SetTextureOffset("_NoiseTex", vector);
		if (!DontMoveMainTexture)
		{
			renderer.material.SetTextureOffset("_MainTex", vector);
		}
	}

	public virtual void Main()
	{
	}
}
