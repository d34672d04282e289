using System;

[Serializable]
public class Joy : UnityEngine.MonoBehaviour
{
	public UnityEngine.Vector2 position;
}
