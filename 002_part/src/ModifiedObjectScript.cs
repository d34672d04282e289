using System;
using UnityEngine;

[Serializable]
public class ModifiedObjectScript : MonoBehaviour
{
	public bool Clone;
	public GameObject ClonedObject;
	public GameObject Portal;
}
