/*
 * Draws an atlas sprite twice side by side in a one-by-one local box, x 0 to 1 and y 0 down to -1,
 * with the right copy flipped horizontally. OnFill converts the sprite's inner rectangle to UVs; a
 * sprite without borders goes to OnFillEx as two plain quads, while a bordered one is cut into a
 * three-by-three grid per half, fitted to the widget's scale and pivot, with the centre cell left
 * out.
 */
using UnityEngine;

/// <summary>
/// 绘制sprite的镜像效果
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/MirroredSprite (Sliced)")]
public class UIMirroredSprite : UISprite
{
	#region 九宫删格板
	private void OnFillEx(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, 
	                    BetterList<Vector3> verts_i, BetterList<Vector2> uvs_i, BetterList<Color> cols_i)
	{
		Rect mOuter = mOuterUV;
		Vector2 mOuter_1 = new Vector2(mOuter.xMin, mOuter.yMin);
		// The left quad maps x 0..0.5 to U min..max and the right quad maps x 0.5..1 back from max
		// to min, forming the mirror; the U maximum is pulled in by 0.001.
		Vector2 mOuter_2 = new Vector2(mOuter.xMax-0.001f, mOuter.yMax);
		
		verts.Add(new Vector3(0.5f, 0f, 0f)); //0 1
		verts.Add(new Vector3(0.5f, -1f, 0f)); //0
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f)); //1
		verts.Add(new Vector3(1f, 0f, 0f)); //2 3
		verts.Add(new Vector3(1, -1, 0f)); //2
		verts.Add(new Vector3(0.5f, -1f, 0f));
		verts.Add(new Vector3(0.5f, 0f, 0f)); //3
		
		uvs.Add(mOuter_2); //0
		uvs.Add(new Vector2(mOuter_2.x, mOuter_1.y)); //0
		uvs.Add(mOuter_1); //0
		uvs.Add(new Vector2(mOuter_1.x, mOuter_2.y)); //1
		uvs.Add(new Vector2(mOuter_1.x, mOuter_2.y)); //1  
		uvs.Add(mOuter_1); //1
		uvs.Add(new Vector2(mOuter_2.x, mOuter_1.y)); //3
		uvs.Add(mOuter_2); //3
		
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
		cols.Add(color);
	}
	
	#endregion

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, 
	                            BetterList<Vector3> verts_i, BetterList<Vector2> uvs_i, BetterList<Color> cols_i)
	{
		Rect inner = mSprite.inner;
		Texture tex = mainTexture;
		if (tex != null && atlas.coordinates == UIAtlas.Coordinates.Pixels)
		{
			inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
		}
		
		// Equal rectangles mean the sprite has no borders, so no slicing is needed.
		if (mOuterUV == inner)
		{
			OnFillEx(verts, uvs, cols, verts_i, uvs_i, cols_i);
			return;
		}
		
		// vatexPos holds four grid edges per axis, x across the left half 0..0.5 and y from 0 down
		// to -1; vatexTexCoord holds the matching UV edges.
		Vector2[] vatexPos = new Vector2[4];
		Vector2[] vatexTexCoord = new Vector2[4];
		vatexPos[0] = Vector2.zero;
		vatexPos[1] = Vector2.zero;
		vatexPos[2] = new Vector2(1, -1);
		vatexPos[3] = new Vector2(1, -1);
		if (tex != null)
		{
			float num = atlas.pixelSize;
			// Border widths as UV differences times pixelSize; the vertical ones are negative
			// because y runs downward.
			float num2 = (inner.xMin - mOuterUV.xMin) * num;
			float num3 = (mOuterUV.xMax - inner.xMax) * num;
			float num4 = (inner.yMax - mOuterUV.yMax) * num;
			float num5 = (mOuterUV.yMin - inner.yMin) * num;
			Vector3 localScale = cachedTransform.localScale;
			localScale.x = Mathf.Max(0f, localScale.x);
			localScale.y = Mathf.Max(0f, localScale.y);
			Vector2 v3 = new Vector2(localScale.x / tex.width, localScale.y / tex.height);
			// Dividing by scale per texel turns borders into fractions of the widget: 16-texel
			// side borders on a 256-wide texture, pixelSize 1, scale x 200 give 0.0625 / 0.78125 =
			// 0.08 each, so x edges 0, 0.08, 0.42, 0.5.
			Vector2 vector2 = new Vector2(num2 / v3.x, num4 / v3.y);
			Vector2 vector3 = new Vector2(num3 / v3.x, num5 / v3.y);
			UIWidget.Pivot pivot = this.pivot;
			if (pivot != UIWidget.Pivot.Right && pivot != UIWidget.Pivot.TopRight && pivot != UIWidget.Pivot.BottomRight)
			{
				vatexPos[1].x = vector2.x;
				vatexPos[2].x = Mathf.Max(vector2.x, 0.5f - vector3.x);
				vatexPos[3].x = Mathf.Max(vector2.x + vector3.x, 0.5f);
			}
			else
			{
				// Right pivots keep the outer edge at 0.5 when the borders overflow: borders 0.3
				// and 0.4 give edges -0.2, 0.1, 0.1, 0.5, where other pivots give 0, 0.3, 0.3,
				// 0.7.
				vatexPos[0].x = Mathf.Min(0f, 0.5f - (vector3.x + vector2.x));
				vatexPos[1].x = vatexPos[0].x + vector2.x;
				vatexPos[2].x = vatexPos[0].x + Mathf.Max(vector2.x, 0.5f - vector3.x);
				vatexPos[3].x = vatexPos[0].x + Mathf.Max(vector2.x + vector3.x, 0.5f);
			}
			if (pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.BottomRight)
			{
				// Bottom pivots do the same vertically, keeping the bottom edge at -1 when the
				// borders exceed the height.
				vatexPos[0].y = Mathf.Max(0f, -1f - (vector3.y + vector2.y));
				vatexPos[1].y = vatexPos[0].y + vector2.y;
				vatexPos[2].y = vatexPos[0].y + Mathf.Min(vector2.y, -1f - vector3.y);
				vatexPos[3].y = vatexPos[0].y + Mathf.Min(vector2.y + vector3.y, -1f);
			}
			else
			{
				vatexPos[1].y = vector2.y;
				vatexPos[2].y = Mathf.Min(vector2.y, -1f - vector3.y);
				vatexPos[3].y = Mathf.Min(vector2.y + vector3.y, -1f);
			}
			// UV edges are outer top-left, inner top-left, inner bottom-right and outer
			// bottom-right, paired with position edges 0 to 3.
			vatexTexCoord[0] = new Vector2(mOuterUV.xMin, mOuterUV.yMax);
			vatexTexCoord[1] = new Vector2(inner.xMin, inner.yMax);
			vatexTexCoord[2] = new Vector2(inner.xMax, inner.yMin);
			vatexTexCoord[3] = new Vector2(mOuterUV.xMax, mOuterUV.yMin);
		}
		else
		{
			int i = 0;
			while (i < 4)
			{
				vatexTexCoord[i] = Vector2.zero;
				i++;
			}
		}
		for (int j = 0; j < 3; j++)
		{
			int num7 = j + 1;
			for (int k = 0; k < 3; k++)
			{
				// The centre cell is skipped, so each half gets eight border cells of four
				// vertices and no middle fill.
				if (j != 1 || k != 1)
				{
					int num9 = k + 1;
					verts.Add(new Vector3(vatexPos[num7].x, vatexPos[k].y, 0f));
					verts.Add(new Vector3(vatexPos[num7].x, vatexPos[num9].y, 0f));
					verts.Add(new Vector3(vatexPos[j].x, vatexPos[num9].y, 0f));
					verts.Add(new Vector3(vatexPos[j].x, vatexPos[k].y, 0f));
					uvs.Add(new Vector2(vatexTexCoord[num7].x, vatexTexCoord[k].y));
					uvs.Add(new Vector2(vatexTexCoord[num7].x, vatexTexCoord[num9].y));
					uvs.Add(new Vector2(vatexTexCoord[j].x, vatexTexCoord[num9].y));
					uvs.Add(new Vector2(vatexTexCoord[j].x, vatexTexCoord[k].y));
					cols.Add(base.color);
					cols.Add(base.color);
					cols.Add(base.color);
					cols.Add(base.color);
				}
			}
		}
		// Right half: the same cell edges shifted 0.5 in x, with each cell's U corners
		// exchanged relative to the left half.
		for (int l = 0; l < 3; l++)
		{
			int num10 = l + 1;
			for (int num11 = 0; num11 < 3; num11++)
			{
				if (l != 1 || num11 != 1)
				{
					int num12 = num11 + 1;
					verts.Add(new Vector3(vatexPos[num10].x + 0.5f, vatexPos[num11].y, 0f));
					verts.Add(new Vector3(vatexPos[num10].x + 0.5f, vatexPos[num12].y, 0f));
					verts.Add(new Vector3(vatexPos[l].x + 0.5f, vatexPos[num12].y, 0f));
					verts.Add(new Vector3(vatexPos[l].x + 0.5f, vatexPos[num11].y, 0f));
					uvs.Add(new Vector2(vatexTexCoord[l].x, vatexTexCoord[num11].y));
					uvs.Add(new Vector2(vatexTexCoord[l].x, vatexTexCoord[num12].y));
					uvs.Add(new Vector2(vatexTexCoord[num10].x, vatexTexCoord[num12].y));
					uvs.Add(new Vector2(vatexTexCoord[num10].x, vatexTexCoord[num11].y));
					cols.Add(base.color);
					cols.Add(base.color);
					cols.Add(base.color);
					cols.Add(base.color);
				}
			}
		}
	}
}
