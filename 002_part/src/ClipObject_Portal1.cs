/*
 * Empty serializable component with no fields or methods of its own.
 */
using UnityEngine;
using System;

[Serializable]
public class ClipObject_Portal1 : MonoBehaviour {
}
