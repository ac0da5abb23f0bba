/*
 * Data and handler type for pointer events: controller, flags, distance and target transform.
 */
using System;
using UnityEngine;

public struct PointerEventArgs
{
	/* Top Level Properties */
	public UInt32 controllerIndex;
	public UInt32 flags;
	public float distance;
	public Transform target;
}
public delegate void PointerEventHandler(object sender, PointerEventArgs e);
