/*
 * Data record describing one wrapped field and its target object; only name gets a non-null
 * default.
 */
using System;
using UnityEngine;

internal class FieldWrapInfo
{
	public FieldWrapInfo() {
		name = string.Empty;
	}

	internal string KeyName;
	internal UnityEngine.Object TargetObject;
	internal bool IsVisible;
	internal WrapAssignDelegate Assigner;
	internal string name;
	internal bool IsLocked;
	internal bool IsReady;
	internal bool IsEnabled;
}
