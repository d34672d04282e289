/*
 * Declares only a nested enum of three quality levels, Fast to High.
 */
using System;

[Serializable]
public class Portal
{
	public enum QualitySettings { Fast, Normal, High }
}
