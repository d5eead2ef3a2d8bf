/*
 * Renders a polyline through points as a strip of textured quads, one per segment, during the NGUI
 * sprite fill. OnFill offsets each segment sideways by half of lineWidth using RotateVector, then
 * mitres each inner joint by intersecting the offset edges of the two neighbouring segments
 * through GetCrossPoint and getPointOfIntersection. Each quad starts from the previous quad's end
 * corners, so segments share their joints.
 */
using UnityEngine;

/// <summary>
/// Line Renderer Script for NGUI
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Line Renderer")]
public class UILineRenderer : UISprite
{
	#region Data Members
	[SerializeField]
	internal float lineWidth = 10.0f;
	[SerializeField]
	internal Vector3[] points = new Vector3[0];
	#endregion

	/// <summary>
	/// Ignores force and marks the widget changed, so every UV update also refills the geometry
	/// through OnFill.
	/// </summary>
	public override void UpdateUVs(bool force)
	{
		mChanged = true;//make onfill run
		base.UpdateUVs(true);
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, 
	                            BetterList<Vector3> verts_i, BetterList<Vector2> uvs_i, BetterList<Color> cols_i)
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			if(points.Length <= 1)
				return; 
			
			Rect inner = (atlas.coordinates == UIBaseAtlas.Coordinates.Pixels) ? NGUIMath.ConvertToTexCoords(sprite.inner, atlas.texture.width, atlas.texture.height) : sprite.inner;
			
			Vector3 p4 = Vector3.zero;
			Vector3 p5 = Vector3.zero;
			points[0].z = transform.localPosition.z;
			// The clamp is written back to the field, so a value outside 1 to 100 is changed on
			// the first fill.
			lineWidth = Mathf.Clamp(lineWidth, 1f, 100f);
			for(int i = 1; i < points.Length; i++)
			{
				points[i].z = transform.localPosition.z;
				Vector3 p0 = points[i-1];
				Vector3 p1 = points[i];
				// At the last point there is no next segment, so p2 equals p1 and the mitre step
				// is skipped, leaving a square end.
				Vector3 p2 = i < points.Length - 1 ? points[i+1] : points[i];
				p2.z = p1.z = p0.z = transform.localPosition.z;
				Vector3 p0_1 = p0 + RotateVector((p1 - p0).normalized * lineWidth * 0.5f, -90f);
				Vector3 p0_2 = p0 + RotateVector((p1 - p0).normalized * lineWidth * 0.5f, 90f);
				Vector3 p1_1 = p1 + RotateVector((p1 - p0).normalized * lineWidth * 0.5f, 90f);
				Vector3 p1_2 = p1 + RotateVector((p1 - p0).normalized * lineWidth * 0.5f, -90f);
				Vector3 p2_1 = p1 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, -90f);
				Vector3 p2_2 = p1 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, 90f);
				Vector3 p3_1 = p2 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, 90f);
				Vector3 p3_2 = p2 + RotateVector((p2 - p1).normalized * lineWidth * 0.5f, -90f);
				if(p2 != p1)
				{
					p1_1 = GetCrossPoint(p0_2, p1_1, p2_2, p3_1);
					p1_2 = GetCrossPoint(p0_1, p1_2, p2_1, p3_2);
				}
				// Corners go round the quad: start on the -90 side, start on +90, end on +90, end
				// on -90; later quads reuse the previous end corners through p4 and p5 in that
				// order.
				if(i == 1) 
				{
					verts.Add(p0_1);
					verts.Add(p0_2);
					verts.Add(p1_1);
					verts.Add(p1_2);
				}
				else 
				{
					verts.Add(p4);
					verts.Add(p5);
					verts.Add(p1_1);
					verts.Add(p1_2);
				}
					
				p4 = p1_2;
				p5 = p1_1;
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				cols.Add(color);
				// The inner U range is split evenly per segment: three points with U 0..1 give
				// segment 1 U 0..0.5 and segment 2 U 0.5..1.
				float startX = inner.xMin + (i-1) * inner.width / (points.Length - 1);
				float endX = inner.xMin + i * inner.width / (points.Length - 1);
				uvs.Add(new Vector2(startX, inner.yMin));
				uvs.Add(new Vector2(startX, inner.yMax));
				uvs.Add(new Vector2(endX, inner.yMax));
				uvs.Add(new Vector2(endX, inner.yMin));
			}
		}
	}

	/// <summary>
	/// Rotates in the XY plane only and keeps z; +90 turns (1,0) into (0,1).
	/// </summary>
	private Vector3 RotateVector(Vector3 v, float angle)
	{
		Vector3 result = v;
		float angleSin = Mathf.Sin(angle * Mathf.Deg2Rad);
		float angleCos = Mathf.Cos(angle * Mathf.Deg2Rad);
		float oldX = result.x;
		float oldY = result.y;
		result.x = angleCos * oldX - angleSin * oldY;
		result.y = angleCos * oldY + angleSin * oldX;
		return result;
	}

	private Vector3 GetCrossPoint(Vector3 v1_1, Vector3 v1_2, Vector3 v2_1, Vector3 v2_2)
	{
		// Each edge is lengthened by 100 units at both ends so the crossing is found beyond the
		// original ends; if there is none, the unmitred corner v1_2 is returned.
		Vector3 v1_0 = v1_1 + (v1_1 - v1_2).normalized * 100;
		Vector3 v1_3 = v1_2 + (v1_2 - v1_1).normalized * 100;
		Vector3 v2_0 = v2_1 + (v2_1 - v2_2).normalized * 100;
		Vector3 v2_3 = v2_2 + (v2_2 - v2_1).normalized * 100;
		Vector3 cross = getPointOfIntersection(v1_0, v1_3, v2_0, v2_3);
		return cross == v1_3 ? v1_2 : cross;
	}

	private Vector3 getPointOfIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
	{
		// Two-line intersection; d is zero for parallel edges, which makes ta and tb infinite or
		// NaN, fails the range check and returns p2.
		float d = (p1.x - p2.x)*(p4.y - p3.y) - (p1.y - p2.y)*(p4.x - p3.x);
		float da = (p1.x - p3.x)*(p4.y - p3.y) - (p1.y - p3.y)*(p4.x - p3.x);
		float db = (p1.x - p2.x)*(p1.y - p3.y) - (p1.y - p2.y)*(p1.x - p3.x);
		float ta = da/d;
		float tb=db/d;
		if (ta>=0 && ta<=1 && tb>=0 && tb<=1)
		{
			float x=p1.x+ta*(p2.x-p1.x);
			float y=p1.y+ta*(p2.y-p1.y);
			return new Vector3(x, y,transform.localPosition.z);
		}
		return p2;
	}

	void OnDestroy()
	{
		ReleaseAtlas();
	}
}
