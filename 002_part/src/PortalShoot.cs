/*
 * Aims a portal shot through the centre of mainCamera's view and hands the result to the scene's
 * PortalColisionController. MakePortal casts five rays, at the centre and at four corners
 * PixelShift pixels away, and placement passes only if each ray hits layerMask no farther than any
 * layerMaskFail hit; a PortalOnSide on the hit object can also demand the surface face its
 * SideNormal. On success it fills the controller's registers with the new portal and the other
 * portal's old pose and spawns a PortalCheck; on failure it prepares PortalRegister1 at a fallback
 * point and calls CreatePortals.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PortalShoot : MonoBehaviour
{
	public Transform Portal1;

	public Transform Portal2;

	public Transform PortalCheck;

	public Transform HitWaveIn;

	public Transform HitWaveOut;

	public Camera mainCamera;

	private PortalColisionController PCScript;

	private Transform portal;

	private Transform HitWave;

	private bool RecreateOtherPortal;

	private Vector3 RecreateOtherPortalPos;

	private Quaternion RecreateOtherPortalRot;

	private Transform RecreateOtherPortalPar;

	/// <summary>
	/// Sentinel for an undefined position, compared with portalPosition and with PortalOnSide's
	/// SideNormal and CenterPoint.
	/// </summary>
	private Vector3 DefaultNonDefinedVector;

	/// <summary>
	/// Offset of the corner rays from the screen centre; at 5 they form a 10 by 10 pixel square.
	/// </summary>
	private int PixelShift;

	/// <summary>
	/// Surfaces that block placement when nearer than the layerMask hit along a ray; -1 in the
	/// constructor selects every layer.
	/// </summary>
	public LayerMask layerMaskFail;

	public LayerMask layerMask;

	public PortalShoot()
	{
		DefaultNonDefinedVector = new Vector3(-1000f, -1000f, -1000f);
		PixelShift = 5;
		layerMaskFail = -1;
		layerMask = -1;
	}

	public virtual void Start()
	{
		GameObject gameObject = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)gameObject.GetComponent("PortalColisionController");
	}

	public virtual void MakePortal(int num)
	{
		// The controller is looked up again on each shot, so this does not depend on Start having
		// run.
		GameObject gameObject = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)gameObject.GetComponent("PortalColisionController");
		// Cleared on each shot so only a portal replaced by this shot is recorded below.
		PCScript.PortalRegstrOld_Num = 0;
		Ray centerRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
		Ray upperRightRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 + PixelShift, Screen.height / 2 + PixelShift, 0f));
		Ray lowerRightRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 + PixelShift, Screen.height / 2 - PixelShift, 0f));
		Ray upperLeftRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 - PixelShift, Screen.height / 2 + PixelShift, 0f));
		Ray lowerLeftRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2 - PixelShift, Screen.height / 2 - PixelShift, 0f));
		// Same screen point as centerRay; its hit supplies the placement point and normal.
		Ray aimRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
		RaycastHit hitInfo = default(RaycastHit);
		// Per ray, failDistance is the layerMaskFail hit distance or 1000 when none, and the ray
		// passes only if its layerMask hit is at most that far. Example: a blocking hit at 4 and a
		// placeable hit at 5 fail; equal distances, as when one collider is in both masks, pass.
		float failDistance = 1000f;
		bool canPlace = true;
		Vector3 fallbackPoint = Vector3.zero;
		Vector3 fallbackNormal = Vector3.zero;
		failDistance = 1000f;
		if (Physics.Raycast(centerRay, out hitInfo, float.PositiveInfinity, layerMaskFail))
		{
			failDistance = hitInfo.distance;
			fallbackPoint = hitInfo.point;
			fallbackNormal = hitInfo.normal;
		}
		if (Physics.Raycast(centerRay, out hitInfo, float.PositiveInfinity, layerMask))
		{
			if (!(failDistance >= hitInfo.distance))
			{
				canPlace = false;
			}
		}
		else
		{
			canPlace = false;
		}
		failDistance = 1000f;
		if (Physics.Raycast(upperRightRay, out hitInfo, float.PositiveInfinity, layerMaskFail))
		{
			failDistance = hitInfo.distance;
			// Vector3.zero marks fallbackPoint as unset, so the first blocking hit in ray order,
			// centre first, is kept.
			if (fallbackPoint == Vector3.zero)
			{
				fallbackPoint = hitInfo.point;
				fallbackNormal = hitInfo.normal;
			}
		}
		if (Physics.Raycast(upperRightRay, out hitInfo, float.PositiveInfinity, layerMask))
		{
			if (!(failDistance >= hitInfo.distance))
			{
				canPlace = false;
			}
		}
		else
		{
			canPlace = false;
		}
		failDistance = 1000f;
		if (Physics.Raycast(lowerRightRay, out hitInfo, float.PositiveInfinity, layerMaskFail))
		{
			failDistance = hitInfo.distance;
			if (fallbackPoint == Vector3.zero)
			{
				fallbackPoint = hitInfo.point;
				fallbackNormal = hitInfo.normal;
			}
		}
		if (Physics.Raycast(lowerRightRay, out hitInfo, float.PositiveInfinity, layerMask))
		{
			if (!(failDistance >= hitInfo.distance))
			{
				canPlace = false;
			}
		}
		else
		{
			canPlace = false;
		}
		failDistance = 1000f;
		if (Physics.Raycast(upperLeftRay, out hitInfo, float.PositiveInfinity, layerMaskFail))
		{
			failDistance = hitInfo.distance;
			if (fallbackPoint == Vector3.zero)
			{
				fallbackPoint = hitInfo.point;
				fallbackNormal = hitInfo.normal;
			}
		}
		if (Physics.Raycast(upperLeftRay, out hitInfo, float.PositiveInfinity, layerMask))
		{
			if (!(failDistance >= hitInfo.distance))
			{
				canPlace = false;
			}
		}
		else
		{
			canPlace = false;
		}
		failDistance = 1000f;
		if (Physics.Raycast(lowerLeftRay, out hitInfo, float.PositiveInfinity, layerMaskFail))
		{
			failDistance = hitInfo.distance;
			if (fallbackPoint == Vector3.zero)
			{
				fallbackPoint = hitInfo.point;
				fallbackNormal = hitInfo.normal;
			}
		}
		if (Physics.Raycast(lowerLeftRay, out hitInfo, float.PositiveInfinity, layerMask))
		{
			if (!(failDistance >= hitInfo.distance))
			{
				canPlace = false;
			}
		}
		else
		{
			canPlace = false;
		}
		if (Physics.Raycast(aimRay, out hitInfo, float.PositiveInfinity, layerMask))
		{
			PortalOnSide portalOnSide = (PortalOnSide)hitInfo.transform.GetComponent(typeof(PortalOnSide));
			Vector3 portalPosition = DefaultNonDefinedVector;
			if ((bool)portalOnSide && portalOnSide.SideNormal != DefaultNonDefinedVector)
			{
				// A dot above 0.99 means the hit normal is within about 8 degrees of SideNormal; a
				// larger tilt makes the hit point the fallback and fails placement.
				if (!(Vector3.Dot(hitInfo.normal, portalOnSide.SideNormal.normalized) <= 0.99f))
				{
					// Snaps to the object's centre only when it is marked centred and the centre
					// is defined; otherwise the sentinel stays and the hit point is used below.
					if (portalOnSide.isCentered && portalOnSide.CenterPoint != DefaultNonDefinedVector)
					{
						portalPosition = portalOnSide.CenterPoint;
					}
				}
				else
				{
					fallbackPoint = hitInfo.point;
					fallbackNormal = hitInfo.normal;
					canPlace = false;
				}
			}
			if (canPlace)
			{
				Transform portalPref = null;
				Transform portalPref2 = null;
				Transform checkInstance = null;
				// Before asking the controller to destroy shadow num, the replaced portal is kept
				// in PortalRegstrOld when its shadow exists, and the other portal's shadow pose is
				// kept so it can go into PortalRegister2.
				if (num == 1)
				{
					portalPref = Portal1;
					portalPref2 = Portal2;
					if ((bool)PCScript.portal1Shadow)
					{
						PCScript.PortalRegstrOld_Num = 1;
						PCScript.PortalRegstrOld_Obj = PCScript.portal1;
					}
					if ((bool)PCScript.portal2Shadow)
					{
						RecreateOtherPortal = true;
						RecreateOtherPortalPos = PCScript.portal2Shadow.transform.position;
						RecreateOtherPortalRot = PCScript.portal2Shadow.transform.rotation;
					}
					else
					{
						RecreateOtherPortal = false;
					}
					PCScript.DestroyShadow(1);
				}
				else
				{
					portalPref = Portal2;
					portalPref2 = Portal1;
					if ((bool)PCScript.portal1Shadow)
					{
						RecreateOtherPortal = true;
						RecreateOtherPortalPos = PCScript.portal1Shadow.transform.position;
						RecreateOtherPortalRot = PCScript.portal1Shadow.transform.rotation;
					}
					else
					{
						RecreateOtherPortal = false;
					}
					if ((bool)PCScript.portal2Shadow)
					{
						PCScript.PortalRegstrOld_Num = 2;
						PCScript.PortalRegstrOld_Obj = PCScript.portal2;
					}
					PCScript.DestroyShadow(2);
				}
				float normalX = hitInfo.normal.x;
				float flatY = 0f;
				float normalZ = hitInfo.normal.z;
				Vector3 flatNormal = new Vector3(normalX, flatY, normalZ);
				// Horizontal direction from this shooter to the hit, used to orient portals on
				// floors and ceilings; under 0.1 units this transform's forward is used.
				Vector3 flatDirection = hitInfo.point - base.transform.position;
				flatDirection.y = 0f;
				if (!(flatDirection.magnitude > 0.1f))
				{
					flatDirection = base.transform.forward;
				}
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
				float yaw = 0f;
				// yaw is the angle of the horizontal normal from +Z, made to run past 180 when it
				// points toward -X. Example: normal (-1,0,0) is 180 degrees from right and 90 from
				// forward, giving yaw 270.
				if (!(flatNormal.magnitude <= 0.0001f))
				{
					if (!(Vector3.Angle(Vector3.right, flatNormal) > 90f))
					{
						yaw = Vector3.Angle(Vector3.forward, flatNormal);
					}
					else
					{
						yaw = 360f - Vector3.Angle(Vector3.forward, flatNormal);
					}
				}
				else if (!(Vector3.Angle(Vector3.right, flatDirection) > 90f))
				{
					yaw = Vector3.Angle(Vector3.forward, flatDirection);
				}
				else
				{
					yaw = 360f - Vector3.Angle(Vector3.forward, flatDirection);
				}
				int flipAngle = 180;
				// Walls add yaw plus 180 about the tilted up axis; floors get a plain yaw
				// rotation, ceilings the same yaw rolled 180 degrees.
				if (flatNormal != Vector3.zero)
				{
					rotation *= Quaternion.Euler(new Vector3(0f, yaw + (float)flipAngle, 0f));
				}
				else if (!(hitInfo.normal.y <= 0f))
				{
					rotation = Quaternion.Euler(new Vector3(0f, yaw, 0f));
				}
				else
				{
					rotation = Quaternion.Euler(new Vector3(0f, yaw, 180f));
				}
				if (portalPosition == DefaultNonDefinedVector)
				{
					portalPosition = hitInfo.point;
				}
				PCScript.PortalRegister1.PortalPrefab = portalPref;
				PCScript.PortalRegister1.HitWave = HitWaveIn;
				PCScript.PortalRegister1.Position = portalPosition;
				PCScript.PortalRegister1.Rotation = rotation;
				PCScript.PortalRegister1.Prepared = true;
				if (RecreateOtherPortal)
				{
					PCScript.PortalRegister2.PortalPrefab = portalPref2;
					PCScript.PortalRegister2.HitWave = HitWaveOut;
					PCScript.PortalRegister2.Position = RecreateOtherPortalPos;
					PCScript.PortalRegister2.Rotation = RecreateOtherPortalRot;
					PCScript.PortalRegister2.Prepared = true;
				}
				// The check object is spawned 0.8001 units off the surface along the hit normal,
				// with the portal's rotation.
				checkInstance = (Transform)UnityEngine.Object.Instantiate(PortalCheck, portalPosition + hitInfo.normal * 0.8001f, rotation);
			}
		}
		// canPlace can be true here only if the aim ray hit, since that ray repeats the centre
		// ray's layerMask test.
		if (canPlace)
		{
			return;
		}
		// If no blocking hit and no side mismatch set them, fallbackPoint and fallbackNormal are
		// still Vector3.zero here.
		if (num == 1)
		{
			PCScript.PortalRegister1.PortalPrefab = Portal1;
			PCScript.PortalRegister1.Rotation = Quaternion.FromToRotation(Vector3.up, fallbackNormal);
			PCScript.PortalRegister1.Prepared = true;
			PCScript.CreatePortals(false, Vector3.zero, fallbackPoint);
		}
		else
		{
			PCScript.PortalRegister1.PortalPrefab = Portal2;
			PCScript.PortalRegister1.Rotation = Quaternion.FromToRotation(Vector3.up, fallbackNormal);
			PCScript.PortalRegister1.Prepared = true;
			PCScript.CreatePortals(false, Vector3.zero, fallbackPoint);
		}
	}

	public virtual void Main()
	{
	}
}
