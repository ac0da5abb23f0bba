/*
 * Data and handler type for a controller click, including the pad coordinates.
 */
using System;

public struct ClickedEventArgs
{
	/* Top Level Properties */
	public UInt32 controllerIndex;
	public UInt32 flags;
	public float padX;
	public float padY;
}
public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
