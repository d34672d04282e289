/*
 * Lets the player pick up, carry and drop physics objects with one use button, including objects
 * seen through a linked portal pair. Update turns the button into one press at a time, and that
 * press either ends the current hold or casts from the screen centre. The cast presses a nearby
 * switcher, or collects rigidbodies along the ray and its portal continuation in two hashtables
 * and picks the nearest. A pick starts the DragObject coroutine, which steers the held object
 * until Holding is cleared or the object goes away, then releases it through LostObjectTooFar.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class FPSDragObject : MonoBehaviour
{
	/// <summary>
	/// Forward offset of the carry anchor in the player's local space; it also scales the anchor
	/// height in DragObject.
	/// </summary>
	public  float distance;
	private PortalColisionController PCScript;
	private Transform Eyes;
	private Transform Body;
	private FpsWalker FPSScript;
	private bool btnUsePressed;
	/// <summary>
	/// Set from the keyboard in Update except on Android, where other code has to set it; static,
	/// so every instance shares it.
	/// </summary>
	[NonSerialized]
	public static bool btnUse;
	private bool Use;
	/// <summary>
	/// StartHold makes the take messages go out only once per hold; Holding is cleared by a second
	/// press, which ends the DragObject loop.
	/// </summary>
	private bool StartHold;
	private bool Holding;
	public  bool inlevelrotationcube;
	public  GUITexture guibutton;
	public  GameObject HoldObject;
	private Vector3 lAnchor;

	public FPSDragObject()
	{
		distance = 1.3f;
	}

	public virtual void Start()
	{
		FPSScript = (FpsWalker)transform.GetComponent(typeof(FpsWalker));
		Body = transform;
		Eyes = transform.Find("PlayerEyes");
		GameObject main = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)main.GetComponent("PortalColisionController");
		Use = false;
	}

	public virtual void Update()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			bool keyDown = Input.GetKey (KeyCode.E);
			keyDown = keyDown || Input.GetKey (KeyCode.World_13);
			FPSDragObject.btnUse = keyDown;
		}
		Use = false;
		// If the held object's DragObject has FreeRotation off, the button is moved to x 0.5; with
		// nothing held it goes to x 7; with free rotation it is left alone.
		if (inlevelrotationcube)
		{
			if (HoldObject)
			{
				DragObject down = (DragObject)HoldObject.GetComponent("DragObject");
				if (!down.FreeRotation)
				{
					float val = 0.5f;
					Vector3 v1 = guibutton.gameObject.transform.position;
					v1.x = val;
					guibutton.gameObject.transform.position = v1;
				}
			}
			else
			{
				int val1 = 7;
				Vector3 v2 = guibutton.gameObject.transform.position;
				v2.x = val1;
				guibutton.gameObject.transform.position = v2;
			}
		}
		// Use is true only in the frame the button goes from up to down.
		if (btnUse)
		{
			if (!btnUsePressed)
			{
				Use = true;
				btnUsePressed = true;
			}
		}
		else
		{
			btnUsePressed = false;
		}
		if (!Use)
		{
			return;
		}
		// A press while holding only drops; the coroutine sees Holding false on its next pass and
		// releases the object.
		if (Holding)
		{
			Holding = false;
			return;
		}
		Camera cam = FindCamera();
		RaycastHit hitFirst = new RaycastHit();
		RaycastHit hitSecond = new RaycastHit();
		int visible = 2560;
		int firstCast = 524561;
		int secondCast = 524545;
		Ray camRay = cam.ScreenPointToRay(new Vector3((float)Screen.width / 2, (float)(Screen.height / 2), 0f));
		float distP1 = 1.8f;
		float distP2 = distP1;
		float finalDist = 0;
		string portal1 = null;
		bool firstRaycast = false;
		Ray secondCamray = new Ray();
		float rayDist = 0;
		Hashtable goHash = new Hashtable();
		Hashtable isFoundHash = new Hashtable();
		// Casts up to 1.8 units; a switcher is pressed instead of picking anything up only within
		// 0.8 units.
		if (Physics.Raycast(camRay, out hitFirst, distP1, firstCast))
		{
			distP2 = hitFirst.distance;
			if (hitFirst.transform.tag == "Switcher" && hitFirst.distance <= 0.8f)
			{
				hitFirst.transform.parent.BroadcastMessage("Press");
				return;
			}
			else if (hitFirst.transform.gameObject.layer == 4 && hitFirst.transform.name == "Portal_Shadow_Main")
			{
				// With both portals on, the hit point and direction are mapped through the hit
				// portal's matrix and the ray continues for the distance left, e.g. a portal at
				// 0.5 leaves 1.3.
				Vector3 camPos = new Vector3(0f, 0f, 0f);
				Vector3 camDir = new Vector3(0f, 0f, 0f);
				if (PCScript.portal1isON && PCScript.portal2isON)
				{
					portal1 = hitFirst.transform.gameObject.tag;
					if (portal1 == "Portal1")
					{
						camPos = PCScript.Reflection1To2.MultiplyPoint3x4(hitFirst.point);
						camDir = PCScript.Reflection1To2.MultiplyVector(camRay.direction);
					}
					else
					{
						camPos = PCScript.Reflection2To1.MultiplyPoint3x4(hitFirst.point);
						camDir = PCScript.Reflection2To1.MultiplyVector(camRay.direction);
					}
					secondCamray = new Ray(camPos, camDir);
					finalDist = distP1 - distP2;
					if (Physics.Raycast(secondCamray, out hitSecond, finalDist, secondCast))
					{
						finalDist = hitSecond.distance;
						// The 0.8 limit counts the path through the portal: a portal at 0.5 and a
						// switcher 0.2 beyond give 0.7, so it is pressed.
						if (hitSecond.transform.tag == "Switcher" && distP2 + finalDist <= 0.8f)
						{
							hitSecond.transform.parent.BroadcastMessage("Press");
							return;
						}
					}
					Rigidbody secondLastRb = null;
					// Spheres of radius 0.3 every 0.25 units, six of them for a length of 1.3;
					// bodies found here are marked false, meaning seen through the portal.
					for (rayDist = 0f; rayDist <= finalDist; rayDist = rayDist + 0.25f)
					{
						Collider[] hitColliders = Physics.OverlapSphere(secondCamray.origin + secondCamray.direction * rayDist, 0.3f, visible);
						Collider[] array = hitColliders;
						int i = 0;
						int size = ((System.Array)array).Length;
						while (i < size)
						{
							if (array[i].gameObject.layer != 9)
							{
								Rigidbody rb = array[i].attachedRigidbody;
								secondLastRb = rb;
								if (goHash.ContainsKey(rb.GetInstanceID()))
								{
									goHash.Remove(rb.GetInstanceID());
									isFoundHash.Remove(rb.GetInstanceID());
								}
								goHash.Add(rb.GetInstanceID(), rb.gameObject);
								isFoundHash.Add(rb.GetInstanceID(), false);
							}
							i++;
						}
					}
				}
			}
		}
		Rigidbody lastRb = null;
		// The direct sweep covers 1.8 units in eight spheres; a body already found through the
		// portal keeps its portal entry.
		for (rayDist = 0f; rayDist <= distP1; rayDist = rayDist + 0.25f)
		{
			Collider[] hitColliders = Physics.OverlapSphere(camRay.origin + camRay.direction * rayDist, 0.3f, visible);
			Collider[] array = hitColliders;
			int i = 0;
			int size = ((System.Array)array).Length;
			while (i < size)
			{
				Rigidbody rb = array[i].attachedRigidbody;
				lastRb = rb;
				if (!(goHash.ContainsKey(rb.GetInstanceID())))
				{
					goHash.Add(rb.GetInstanceID(), rb.gameObject);
					isFoundHash.Add(rb.GetInstanceID(), true);
				}
				i++;
			}
		}
		GameObject go = null;
		GameObject nearestClone = null;
		float dist = 1000f;
		int clp = 0;
		DictionaryEntry de;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(goHash);
		while (enumerator.MoveNext())
		{
			de = (DictionaryEntry)enumerator.Current;
			go = (de.Value as GameObject);
			UnityRuntimeServices.Update(enumerator, de);
			// Direct entries compete by distance from the eyes and need a clear line from the eyes
			// to the object.
			if (RuntimeServices.ToBool(isFoundHash[de.Key]))
			{
				float distItem = (go.transform.position - Eyes.position).magnitude;
				if (!(distItem >= dist) && !Physics.Raycast(Eyes.position, go.transform.position - Eyes.position, distItem, secondCast))
				{
					// An object off layer 11 becomes the pick only through its
					// ModifiedObjectScript clone, with clp 1 or 2 naming the portal; a layer 11
					// object is picked itself with clp 0.
					if (go.layer != 11)
					{
						ModifiedObjectScript mos = (ModifiedObjectScript)go.GetComponent("ModifiedObjectScript");
						if (mos && mos.ClonedObject && (!nearestClone || nearestClone.transform != mos.ClonedObject))
						{
							nearestClone = mos.ClonedObject.gameObject;
							if (mos.Portal.tag == "Portal1")
							{
								clp = 1;
							}
							else
							{
								clp = 2;
							}
						}
						dist = (go.transform.position - Eyes.position).magnitude;
					}
					else
					{
						nearestClone = go;
						dist = (go.transform.position - Eyes.position).magnitude;
						clp = 0;
					}
				}
			}
			else
			{
				// Portal entries count only on layer 11, measured from the eye position mapped
				// through the hit portal, so they share one running minimum with direct entries.
				if (go.layer == 11)
				{
					Vector3 camPos = new Vector3(0f, 0f, 0f);
					if (portal1 == "Portal1")
					{
						camPos = PCScript.Reflection1To2.MultiplyPoint3x4(Eyes.position);
						if (!((go.transform.position - camPos).magnitude >= dist))
						{
							nearestClone = go;
							dist = (go.transform.position - camPos).magnitude;
							clp = 1;
						}
					}
					else
					{
						camPos = PCScript.Reflection2To1.MultiplyPoint3x4(Eyes.position);
						if (!((go.transform.position - camPos).magnitude >= dist))
						{
							nearestClone = go;
							dist = (go.transform.position - camPos).magnitude;
							clp = 2;
						}
					}
				}
			}
		}
		goHash.Clear();
		isFoundHash.Clear();
		if (nearestClone && !nearestClone.CompareTag("Deleted"))
		{
			Holding = true;
			FPSScript.StartCoroutine_Auto(FPSScript.ShowGun(false));
			if (clp > 0)
			{
				nearestClone.SendMessage("RecalculateHandlerToPortal", clp, SendMessageOptions.DontRequireReceiver);
			}
			HoldObject = nearestClone;
			StartCoroutine("DragObject");
		}
	}

	public virtual IEnumerator DragObject()
	{
		while (Holding)
		{
			lAnchor = transform.InverseTransformDirection(Eyes.forward);
			// Pitch sets the anchor height: looking level (y 0, z 1) gives 0.4; y and z of 0.707
			// give 0.707/0.707*1.3+0.4 = 1.7, clamped to 1.35.
			lAnchor.y = Mathf.Clamp(lAnchor.y / Mathf.Clamp(lAnchor.z, 0.1f, 1f) * distance + 0.4f, -0.8f, 1.35f);
			lAnchor.z = distance;
			if (!HoldObject || HoldObject.CompareTag("Deleted"))
			{
				break;
			}
			HoldObject.SendMessage("SetAparams", transform.TransformPoint(lAnchor), SendMessageOptions.DontRequireReceiver);
			HoldObject.SendMessage("SetRparams", transform.rotation, SendMessageOptions.DontRequireReceiver);
			if (!StartHold)
			{
				HoldObject.SendMessage("SetHparams", transform.gameObject, SendMessageOptions.DontRequireReceiver);
				HoldObject.SendMessage("TakeObject", null, SendMessageOptions.DontRequireReceiver);
				StartHold = true;
			}
			yield return null;
		}
		// Reached by the drop press or by the object going away; either way the hold is reset and
		// the gun is shown again.
		LostObjectTooFar();
		FPSScript.StartCoroutine_Auto(FPSScript.ShowGun(true));
	}

	/// <summary>
	/// Sends LeaveObject with the walker's plane velocity scaled to length 2, then clears both
	/// flags so the next press starts a new search.
	/// </summary>
	public virtual void LostObjectTooFar()
	{
		if (HoldObject)
		{
			HoldObject.SendMessage("LeaveObject", FPSScript.PlaneVelocity.normalized * 2, SendMessageOptions.DontRequireReceiver);
			HoldObject = null;
		}
		Holding = false;
		StartHold = false;
	}

	public virtual Camera FindCamera()
	{
		return Camera.main;
	}

	public virtual void SetHoldObject(GameObject obj)
	{
		HoldObject = obj;
	}

	public virtual void Main()
	{
	}
}
