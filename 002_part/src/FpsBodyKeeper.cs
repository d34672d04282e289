/*
 * Pushes the player's body out of certain trigger volumes: while one overlaps, it picks a push
 * direction, reports it to the walker's hit controller and moves the parent 0.1 units along it.
 * Two flags, set by the BodyCollideWithPortals and BodyDontCollideWithPortals messages, decide
 * whether layers 15 and 16 push upward; any number other than 1 sets the second flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FpsBodyKeeper : MonoBehaviour
{
	private bool Collider1;
	private bool Collider2;
	private FpsWalker FPS_script;

	public FpsBodyKeeper()
	{
	}

	public virtual void BodyCollideWithPortals(int num)
	{
		if (num == 1)
		{
			Collider1 = true;
		}
		else
		{
			Collider2 = true;
		}
	}

	public virtual void BodyDontCollideWithPortals(int num)
	{
		if (num == 1)
		{
			Collider1 = false;
		}
		else
		{
			Collider2 = false;
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		Vector3 vec = Vector3.zero;
		// Layer 22 overrides the upward push with the collider's negative right axis; with no
		// match the zero vector is still reported.
		if ((Collider1 && other.gameObject.layer == 15) || (Collider2 && other.gameObject.layer == 16))
		{
			vec = Vector3.up;
		}
		if (other.gameObject.layer == 22)
		{
			vec = -other.transform.right;
		}
		FPS_script.hitController.addVector(vec, other.gameObject.layer, Time.deltaTime);
		transform.parent.position = transform.parent.position + vec * 0.1f;
	}

	public virtual void OnTriggerStay(Collider other)
	{
		Vector3 vec = Vector3.zero;
		if ((Collider1 && other.gameObject.layer == 15) || (Collider2 && other.gameObject.layer == 16))
		{
			vec = Vector3.up;
		}
		if (other.gameObject.layer == 22)
		{
			vec = -other.transform.right;
		}
		FPS_script.hitController.addVector(vec, other.gameObject.layer, Time.deltaTime);
		transform.parent.position = transform.parent.position + vec * 0.1f;
	}

	public virtual void Start()
	{
		FPS_script = (FpsWalker)(transform.parent.GetComponent(typeof(FpsWalker)));
	}

	public virtual void Main()
	{
	}
}
