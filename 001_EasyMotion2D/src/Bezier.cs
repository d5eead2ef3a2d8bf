using System;
using UnityEngine;

[Serializable]
public class Bezier {
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
	public float Time;

	private Vector3 old0 = Vector3.zero;
	private Vector3 old1 = Vector3.zero;
	private Vector3 old2 = Vector3.zero;
	private Vector3 old3 = Vector3.zero;

	private float cX;
	private float cY;
	private float cZ;
	private float bX;
	private float bY;
	private float bZ;
	private float aX;
	private float aY;
	private float aZ;

	public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3) {
		p0 = v0;
		p1 = v1;
		p2 = v2;
		p3 = v3;
	}
	public Vector3 GetPointAtTime(float t) {
		// Coefficients are cached and recomputed only when a control point changes.
		checkConstant();
		float t2 = t*t;
		float t3 = t*t*t;
		// Cubic in power form. t = 0 gives p0. aX is derived so that t = 1 gives p3.
		float x = (aX*t3) + (bX*t2) + (cX*t) + p0.x;
		float y = (aY*t3) + (bY*t2) + (cY*t) + p0.y;
		float z = (aZ*t3) + (bZ*t2) + (cZ*t) + p0.z;
		return new Vector3(x,y,z);
	}

	/// <summary>
	/// 
	/// uses the Bernstein polynomial representation to calculate coefficients
	///     
	/// Bezier(t)      = p0 * (-t3 + 3t2 - 3t + 1) + p1 * (3t3 - 6t2 + 3t) + p2 * (-3t3 + 3t2) + p3*t3
	/// Bezier(t)      = t3 (-p0 + 3*p1 -3*p2 + p3) + t2 (3*p0 - 6*p1 + 3*p2) + t(-3p0 + 3p1) + p0
	/// 
	/// a = -p0 + 3*p1 -3*p2 + p3
	/// b = 3*p0 - 6*p1 + 3*p2
	/// c = -3p0 + 3p1
	/// d = p0
	/// </summary>
	private void setCoefficients() {
		cX = 3.0f * ( p0.x+p1.x - p0.x ); // bezier pnt - start x
		bX = 3.0f * ( p3.x+p2.x - (p0.x+p1.x) ) - cX; // end x - start x- b
		aX = p3.x - p0.x -cX - bX;
		
		cY = 3.0f * ( p0.y+p1.y - p0.y ); // bezier pnt - start y
		bY = 3.0f * ( p3.y+p2.y - (p0.y+p1.y) ) - cY; // end y - start y- b
		aY = p3.y - p0.y -cY - bY;
		
		cZ = 3.0f * ( p0.z+p1.z - p0.z ); // bezier pnt - start z
		bZ = 3.0f * ( p3.z+p2.z - (p0.z+p1.z) ) - cZ; // end z - start z- b
		aZ = p3.z - p0.z -cZ - bZ;
	}

	/// <summary>
	/// Compares against the points saved at the last recalculation.
	/// </summary>
	private void checkConstant() {
		// if a bezier value has changed, recalculate coeffs
		if ( p0!=old0 || 
		    p1!=old1 ||
		    p2!=old2 ||
		    p3!=old3 ) {
			
			setCoefficients();
			// save old values to see when they change
			old0 = p0;
			old1 = p1;
			old2 = p2;
			old3 = p3;
		}
	}
}
