/*
 * Static helpers that set one axis of a transform's local Euler angles, scale or position. Each
 * copies the Vector3 property, changes one component and writes it back, since a struct returned
 * from a property cannot be edited in place. SetActiveRecursively does nothing for a null object.
 * LocalPositionX is declared as an extension method, so it can also be called as
 * trans.LocalPositionX(x).
 */
using UnityEngine;

public static class TransformTools
{
	public static void LocalRotateZ(Transform trans, float angle)
	{
		Vector3 temp = trans.localEulerAngles;
		temp.z = angle;
		trans.localEulerAngles = temp;
	}
	
	public static void LocalRotateX(Transform trans, float angle)
	{
		Vector3 temp = trans.localEulerAngles;
		temp.x = angle;
		trans.localEulerAngles = temp;
	}
	
	public static void LocalRotateY(Transform trans, float angle)
	{
		Vector3 temp = trans.localEulerAngles;
		temp.y = angle;
		trans.localEulerAngles = temp;
	}

	public static void LocalScaleX(Transform trans, float scale)
	{
		Vector3 temp = trans.localScale;
		temp.x = scale;
		trans.localScale = temp;
	}

	public static void LocalScaleY(Transform trans, float scale)
	{
		Vector3 temp = trans.localScale;
		temp.y = scale;
		trans.localScale = temp;
	}

	public static void LocalPositionX(this Transform trans, float posX)
	{
		Vector3 temp = trans.localPosition;
		temp.x = posX;
		trans.localPosition = temp;
	}

	public static void LocalPositionY(Transform trans, float posY)
	{
		Vector3 temp = trans.localPosition;
		temp.y = posY;
		trans.localPosition = temp;
	}

	public static void LocalPositionZ(Transform trans, float posZ)
	{
		Vector3 temp = trans.localPosition;
		temp.z = posZ;
		trans.localPosition = temp;
	}

	public static void SetActiveRecursively(GameObject gameObject, bool active)
	{
		if (gameObject != null) {
			// Applies the flag to the object and all of its children.
			gameObject.SetActiveRecursively(active);
		}
	}
}
