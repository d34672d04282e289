using System;
using UnityEngine;

[Serializable]
public class ModifiedSystemScript : MonoBehaviour
{
	public GameObject Device;
	public bool Inited;
}
