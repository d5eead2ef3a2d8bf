/*
 * Draws lines in Unity's immediate-mode GUI by rotating the GUI matrix around the start point and
 * drawing a horizontal rectangle as long as the line. Colour lines use one shared cached 1x1
 * texture, stretched to size; texture lines either stretch the texture or tile it at its own size
 * inside a clipped group.
 */
using UnityEngine;

public static class GuiHelper
{
	private static Texture2D _coloredLineTexture;
	private static Color _coloredLineColor;
	
	public static void DrawLine (Vector2 lineStart, Vector2 lineEnd, Color color)
	{
		DrawLine(lineStart, lineEnd, color, 1);
	}
	
	public static void DrawLine (Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
	{
		// One cached 1x1 texture is recoloured only when the colour changes, so alternating colours
		// each frame reuse the same texture.
		if (_coloredLineTexture == null || _coloredLineColor != color)
		{
			_coloredLineColor = color;
	        if (_coloredLineTexture == null)
	        {
	            _coloredLineTexture = new Texture2D(1, 1);
	        }
	        _coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
	        _coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
	        _coloredLineTexture.Apply();
		}
		DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
	}
	
	public static void DrawLineStretched (Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
	    Vector2 distanceAB = lineEnd - lineStart;
	    
	    // The arctangent of the slope covers only -90 to 90 degrees, so 180 is added for leftward
	    // lines: (0,0) to (-10,0) gives 0 + 180 = 180. A vertical line gives an infinite slope and
	    // so ±90.
	    float rotationAngle = (180 / Mathf.PI) * Mathf.Atan(distanceAB.y / distanceAB.x);
	    if (distanceAB.x < 0)
	    {
	        rotationAngle += 180f;
	    }
	    
	    if (thickness < 1)
	    {
	        thickness = 1;
	    }
	    
	    // thickness / 2 is integer division before Ceil, so 3 gives offset 1 and the line covers
	    // y-1 to y+2.
	    int thicknessOffset = (int) Mathf.Ceil(thickness / 2);
	    GUIUtility.RotateAroundPivot(rotationAngle, lineStart);
	    GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - thicknessOffset, distanceAB.magnitude, thickness), texture);
	    // Rotating back by the same angle undoes the matrix change, so later GUI calls are not
	    // rotated.
	    GUIUtility.RotateAroundPivot(-rotationAngle, lineStart);
	}
	
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
	{
		DrawLine(lineStart, lineEnd, texture, 1);
	}
	
	
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
	{
	    Vector2 distanceAB = lineEnd - lineStart;
	    
	    float rotationAngle = (180 / Mathf.PI) * Mathf.Atan(distanceAB.y / distanceAB.x);
	    if(distanceAB.x < 0)
	    {
	        rotationAngle += 180f;
	    }
	    
	    if (thickness < 1)
	    {
	        thickness = 1;
	    }
	    
	    int thicknessOffset = (int) Mathf.Ceil(thickness / 2);
	    // The rect is built before rotation; in the rotated frame it runs along the line from its
	    // start.
	    Rect lineRect = new Rect(lineStart.x, lineStart.y - thicknessOffset, Vector2.Distance(lineStart, lineEnd), thickness);
	    GUIUtility.RotateAroundPivot(rotationAngle, lineStart);
	    // The group clips, so the last tile in each row or column is cut off at the line's end or
	    // edge.
	    GUI.BeginGroup(lineRect);
	    int drawWidth = Mathf.RoundToInt(lineRect.width);
	    int drawHeight = Mathf.RoundToInt(lineRect.height);
	    // Tiles step by the texture's own size, so a 4-pixel-wide texture on a 10-pixel line draws
	    // tiles at 0, 4 and 8.
	    for (int ii = 0; ii < drawHeight; ii += texture.height)
	    {
	        for (int tt = 0; tt < drawWidth; tt += texture.width)
	        {
	            GUI.DrawTexture(new Rect(tt, ii, texture.width, texture.height), texture);
	        }
	    }
	    GUI.EndGroup();
	    GUIUtility.RotateAroundPivot(-rotationAngle, lineStart);
	}
}
