using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// What a shot asks for: the portal prefab, its hit wave and its pose. Register 1 is the portal shot,
/// register 2 the other portal when it has to be built again.
/// </summary>
[Serializable]
public class PortalRegister
{
	public Transform PortalPrefab;
	public Transform HitWave;
	public Vector3 Position;
	public Quaternion Rotation;
	public bool Prepared;
}

/// <summary>
/// Holds the two portals (on the object tagged PortalController): builds them from the registers after
/// PortalPlacementCheck, keeps the matrices that map one portal's side to the other's, and while both are
/// on carries the player and carriable objects (layer 11) through them, with clones at the other side.
/// A portal's local up is its wall's normal and its opening spans x -1..1, z -1.5..1.5.
/// </summary>
[Serializable]
public class PortalColisionController : MonoBehaviour
{
	public GameObject Player;
	public FpsWalker PlayerScript;
	// portalNShadow is the portal's surface, "Portal_Shadow_Main" (layer 4).
	public GameObject portal1, portal2, portal1Shadow, portal2Shadow;
	public bool portal1isON, portal2isON;
	public PortalRegister PortalRegister1 = new PortalRegister();
	public PortalRegister PortalRegister2 = new PortalRegister();
	public int PortalRegstrOld_Num;
	public GameObject PortalRegstrOld_Obj;
	public Matrix4x4 Reflection1To2 = Matrix4x4.identity, Reflection2To1 = Matrix4x4.identity;
	// Walls the checker touched while checking a shot; they become the walls behind the new portal.
	public Dictionary<int, Collider> IgnoredWalls_Tmp = new Dictionary<int, Collider>();

	private Dictionary<int, Collider>[] Walls = { null, new Dictionary<int, Collider>(), new Dictionary<int, Collider>() };
	private Dictionary<Collider, List<Collider>> Ignoring = new Dictionary<Collider, List<Collider>>(ReferenceEqualityComparer.Instance);
	private Dictionary<int, ModifiedObjectScript> Clones = new Dictionary<int, ModifiedObjectScript>();
	private Collider[] Collision = new Collider[3];
	// The portal zone the player's body was last told of (FpsBodyKeeper), -1 before the first.
	private int PlayerZone = -1;

	/// <summary>
	/// Called before a shot of portal num is checked: its scanned collision is taken out of the way of the
	/// checker until the answer comes (CreatePortals), and the clones are dropped (the next physics step
	/// makes them again where the portals stand).
	/// </summary>
	public void DestroyShadow (int num){
		if (Collision[num]) Collision[num].enabled = false;
		foreach (ModifiedObjectScript clone in Clones.Values) if (clone) Destroy(clone.gameObject);
		Clones.Clear();
	}

	/// <summary>
	/// The checker's answer. Placed: portal N of register 1 replaces the old portal N (the player standing
	/// in the old one is pushed out of its wall), and the other portal is built again from register 2 when
	/// prepared. Not placed: the portals stay as they were.
	/// </summary>
	public void CreatePortals (bool placed, Vector3 center, Vector3 shotPoint){
		if (placed){
			int n = PortalRegister1.PortalPrefab.CompareTag("Portal1") ? 1 : 2;
			GameObject old = PortalRegstrOld_Num == n ? PortalRegstrOld_Obj : null;
			if (old){
				if (Player && InFront(old.transform, Player.transform.position)) PlayerScript.SetStopMovingWhileShootingWithPortalInWhichYouArePlaced(old.transform.up);
				DestroyImmediate(old);
			}
			Walls[n] = new Dictionary<int, Collider>(IgnoredWalls_Tmp);
			Make(n, PortalRegister1, center, true);
			if (PortalRegister2.Prepared){
				DestroyImmediate(n == 1 ? portal2 : portal1);
				Make(3 - n, PortalRegister2, PortalRegister2.Position, false);
			}
			Refresh();
		}
		if (Collision[1]) Collision[1].enabled = true;
		if (Collision[2]) Collision[2].enabled = true;
		PortalRegister1.Prepared = PortalRegister2.Prepared = false;
		PortalRegstrOld_Num = 0;
		PortalRegstrOld_Obj = null;
		IgnoredWalls_Tmp.Clear();
	}

	// The new portal's frame grows in (FrameAppear); a rebuilt one stands at full size at once.
	private void Make (int n, PortalRegister reg, Vector3 position, bool appear){
		GameObject portal = ((Transform)Instantiate(reg.PortalPrefab, position, reg.Rotation)).gameObject;
		if (reg.HitWave) Instantiate(reg.HitWave, position, reg.Rotation);
		FrameAppear frame = (FrameAppear)portal.GetComponentInChildren(typeof(FrameAppear));
		if (frame) frame.InitAnimation(appear);
		GameObject surface = portal.transform.Find("Portal_Shadow_Main").gameObject;
		if (n == 1){ portal1 = portal; portal1Shadow = surface; portal1isON = true; }
		else { portal2 = portal; portal2Shadow = surface; portal2isON = true; }
	}

	/// <summary>
	/// From the portal's ScanerScript: its scanned mesh collider is the wall around the opening, on the
	/// portal's collision layer (15 for portal 1, 16 for portal 2).
	/// </summary>
	public void AddCollision (Collider portalCollider, Mesh mesh, int num){
		portalCollider.gameObject.layer = 14 + num;
		Collision[num] = portalCollider;
	}

	// Reflection1To2: portal 1's local frame to portal 2's, turned half round about local z (into 1 is out of 2).
	private void Refresh (){
		portal1isON = portal1;
		portal2isON = portal2;
		if (!portal1isON || !portal2isON) return;
		Matrix4x4 a = Matrix4x4.TRS(portal1.transform.position, portal1.transform.rotation, Vector3.one);
		Matrix4x4 b = Matrix4x4.TRS(portal2.transform.position, portal2.transform.rotation, Vector3.one);
		Matrix4x4 turn = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, 180), Vector3.one);
		Reflection1To2 = b * turn * a.inverse;
		Reflection2To1 = a * turn * b.inverse;
	}

	// In the opening of portal p, up to 1.2 in front of it or 1 behind it.
	private static bool InFront (Transform p, Vector3 point){
		Vector3 l = p.InverseTransformPoint(point);
		return Mathf.Abs(l.x) < 1 && Mathf.Abs(l.z) < 1.5f && l.y > -1 && l.y < 1.2f;
	}

	private int Zone (Vector3 point){
		return InFront(portal1.transform, point) ? 1 : InFront(portal2.transform, point) ? 2 : 0;
	}

	/// <summary>
	/// The matrix that carries a thing standing on a portal (a beam's teleport box) to the other one,
	/// while both portals are on.
	/// </summary>
	public bool Through (Vector3 point, out Matrix4x4 m){
		m = Matrix4x4.identity;
		if (!portal1isON || !portal2isON) return false;
		Vector3 l1 = portal1.transform.InverseTransformPoint(point), l2 = portal2.transform.InverseTransformPoint(point);
		if (Mathf.Abs(l1.x) < 1.1f && Mathf.Abs(l1.z) < 1.6f && Mathf.Abs(l1.y) < 0.25f) m = Reflection1To2;
		else if (Mathf.Abs(l2.x) < 1.1f && Mathf.Abs(l2.z) < 1.6f && Mathf.Abs(l2.y) < 0.25f) m = Reflection2To1;
		else return false;
		return true;
	}

	public static void Place (Transform t, Transform from, Matrix4x4 m){
		t.position = m.MultiplyPoint3x4(from.position);
		t.rotation = Quaternion.LookRotation(m.MultiplyVector(from.forward), m.MultiplyVector(from.up));
	}

	public void FixedUpdate (){
		Refresh();
		Dictionary<int, ModifiedObjectScript> old = Clones;
		Clones = new Dictionary<int, ModifiedObjectScript>();
		if (portal1isON && portal2isON){
			if (Player) Pass(Player.transform, (Collider)Player.GetComponent(typeof(CharacterController)), null, old);
			foreach (Rigidbody rb in FindObjectsOfType(typeof(Rigidbody)))
				if (rb.gameObject.layer == 11 && rb.collider) Pass(rb.transform, rb.collider, rb, old);
		} else {
			foreach (var pair in Ignoring) foreach (Collider wall in pair.Value) if (pair.Key && wall) Physics.IgnoreCollision(pair.Key, wall, false);
			Ignoring.Clear();
		}
		foreach (ModifiedObjectScript clone in old.Values) if (clone) Destroy(clone.gameObject);
	}

	/// <summary>
	/// One traveller: past the plane of a portal's opening it comes out of the other portal; in front of
	/// an opening the walls behind that portal do not stop it, and an object gets a clone at the other one.
	/// </summary>
	private void Pass (Transform t, Collider c, Rigidbody rb, Dictionary<int, ModifiedObjectScript> old){
		int zone = Zone(t.position);
		if (zone > 0 && (zone == 1 ? portal1 : portal2).transform.InverseTransformPoint(t.position).y < 0){
			Teleport(t, rb, zone == 1 ? Reflection1To2 : Reflection2To1);
			zone = 3 - zone;
		}
		List<Collider> had;
		if (!Ignoring.TryGetValue(c, out had)) had = new List<Collider>();
		List<Collider> want = zone == 0 ? new List<Collider>() : Walls[zone].Values.Where(w => w).ToList();
		foreach (Collider wall in had) if (wall && !want.Contains(wall)) Physics.IgnoreCollision(c, wall, false);
		foreach (Collider wall in want) if (!had.Contains(wall)) Physics.IgnoreCollision(c, wall, true);
		Ignoring[c] = want;
		if (!rb){
			if (zone > 0) PlayerScript.touchPortalZone = 1;
			if (zone != PlayerZone){
				PlayerZone = zone;
				for (int n = 1; n <= 2; n++)
					Player.BroadcastMessage(zone == n ? "BodyCollideWithPortals" : "BodyDontCollideWithPortals", n, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		if (zone == 0) return;
		int id = t.gameObject.GetInstanceID();
		ModifiedObjectScript clone;
		if (!old.TryGetValue(id, out clone) || !clone) clone = MakeClone(t.gameObject);
		old.Remove(id);
		Clones[id] = clone;
		clone.Portal = zone == 1 ? portal2 : portal1;
		Place(clone.transform, t, zone == 1 ? Reflection1To2 : Reflection2To1);
	}

	// Position, facing and velocity go through the matrix; the player stays upright and keeps its pitch.
	private void Teleport (Transform t, Rigidbody rb, Matrix4x4 m){
		Vector3 forward = m.MultiplyVector(t.forward), up = m.MultiplyVector(t.up);
		t.position = m.MultiplyPoint3x4(t.position);
		if (rb){
			t.rotation = Quaternion.LookRotation(forward, up);
			rb.velocity = m.MultiplyVector(rb.velocity);
			rb.angularVelocity = m.MultiplyVector(rb.angularVelocity);
			return;
		}
		forward.y = 0;
		if (forward.sqrMagnitude < 0.01f){ forward = -up; forward.y = 0; }
		if (forward.sqrMagnitude > 0.0001f) t.rotation = Quaternion.LookRotation(forward);
		PlayerScript.Velocity = m.MultiplyVector(PlayerScript.Velocity);
		PlayerScript.touchPortalZone = 1;
	}

	// A clone (layer 9) has the object's box, look and a kinematic body that PushBodies still pushes (gravity on).
	private ModifiedObjectScript MakeClone (GameObject obj){
		GameObject go = new GameObject(obj.name + "_Clone");
		go.layer = 9;
		go.transform.localScale = obj.transform.lossyScale;
		BoxCollider box = (BoxCollider)obj.GetComponent(typeof(BoxCollider));
		if (box){
			BoxCollider copy = (BoxCollider)go.AddComponent(typeof(BoxCollider));
			copy.size = box.size;
			copy.center = box.center;
		}
		MeshFilter filter = (MeshFilter)obj.GetComponent(typeof(MeshFilter));
		if (filter && obj.renderer){
			((MeshFilter)go.AddComponent(typeof(MeshFilter))).mesh = filter.mesh;
			((MeshRenderer)go.AddComponent(typeof(MeshRenderer))).material = obj.renderer.material;
		}
		((Rigidbody)go.AddComponent(typeof(Rigidbody))).isKinematic = true;
		ModifiedObjectScript script = (ModifiedObjectScript)go.AddComponent(typeof(ModifiedObjectScript));
		script.Clone = true;
		script.ClonedObject = obj.transform;
		return script;
	}
}
