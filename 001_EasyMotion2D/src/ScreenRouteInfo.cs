/*
 * Screen id, kind and callback handler grouped in one record.
 */
using System;

internal class ScreenRouteInfo
{
	public ScreenRouteInfo() {
	}

	internal EScreenID Screen;

	internal EKind Kind;

	internal EventHandler Callback;
}
