/*
 * Tracks the push directions the body meets and merges any whose normals lie within 0.1 of each
 * other. addVector refreshes a match's time and status or appends a new iHitter. check ages every
 * entry, so an entry not refreshed between two check calls is removed on the second.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class iHitter
{
	public Vector3 normal;
	public int status;
	public float time;
	public int layer;

	public iHitter(Vector3 norm, int layer)
	{
		normal = norm.normalized;
		status = 0;
		time = 0;
		this.layer = layer;
	}
}

[Serializable]
public class iHitController
{
	private UnityScript.Lang.Array xHitters;

	public iHitController()
	{
		xHitters = new UnityScript.Lang.Array();
	}

	private void addHitter(Vector3 vec, int layer)
	{
		xHitters.push(new iHitter(vec, layer));
	}

	private int getVectorID(Vector3 vec)
	{
		int i = 0;
		bool isFound = false;
		iHitter hitter = null;
		i = 0;
		for (; i < xHitters.length; i++)
		{
			hitter = (iHitter)(RuntimeServices.Coerce(xHitters[i], typeof(iHitter)));
			// Unit vectors are compared, so length is ignored and the layer plays no part; the
			// first match wins.
			if (!((hitter.normal - vec.normalized).magnitude > 0.1f))
			{
				isFound = true;
				break;
			}
		}
		return (!isFound) ? -1 : i;
	}

	/// <summary>
	/// frameTime adds up across refreshes and gives how long that direction has been touched.
	/// </summary>
	public virtual void addVector(Vector3 vec, int layer, float frameTime)
	{
		iHitController hitContr = this;
		int index = hitContr.getVectorID(vec);
		iHitter hitter = null;
		if (index >= 0)
		{
			hitter = (iHitter)RuntimeServices.Coerce(xHitters[index], typeof(iHitter));
			hitter.time = hitter.time + frameTime;
			hitter.status = 0;
		}
		else
		{
			hitContr.addHitter(vec, layer);
		}
	}

	public virtual void check()
	{
		int i = xHitters.length - 1;
		iHitter hitter = null;
		for (; i >= 0; --i)
		{
			hitter = (iHitter)RuntimeServices.Coerce(xHitters[i], typeof(iHitter));
			if (hitter.status == 0)
			{
				hitter.status = hitter.status - 1;
			}
			else
			{
				xHitters.RemoveAt(i);
			}
		}
	}

	public virtual UnityScript.Lang.Array getVectors()
	{
		return xHitters;
	}

	public virtual void Clear()
	{
		xHitters.Clear();
	}
}
