using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PortalRegister
{
	public Transform PortalPrefab;
	public Transform HitWave;
	public Vector3 Position;
	public Quaternion Rotation;
	public bool Prepared;
}

[Serializable]
public class PortalColisionController : MonoBehaviour
{
	public GameObject Player;
	public FpsWalker PlayerScript;
	public GameObject portal1, portal2, portal1Shadow, portal2Shadow;
	public bool portal1isON, portal2isON;
	public PortalRegister PortalRegister1 = new PortalRegister();
	public PortalRegister PortalRegister2 = new PortalRegister();
	public int PortalRegstrOld_Num;
	public GameObject PortalRegstrOld_Obj;
	public Matrix4x4 Reflection1To2 = Matrix4x4.identity, Reflection2To1 = Matrix4x4.identity;
	public Dictionary<int, Collider> IgnoredWalls_Tmp = new Dictionary<int, Collider>();
	public void DestroyShadow (int num){ }
	public void CreatePortals (bool placed, Vector3 center, Vector3 shotPoint){ }
	public void AddCollision (Collider portalCollider, Mesh mesh, int num){ }
}
