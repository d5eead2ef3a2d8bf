/*
 * Converts colours between RGB and hue/saturation/brightness. The static methods keep HSV inside a
 * Unity Color: r is hue as a fraction of a turn, g is saturation, b is value, and alpha is passed
 * through. The HSBColor struct holds the same values in named fields, with FromColor/ToColor to
 * convert and Lerp to blend. FromColor and ToColor use hue in 0–1; FromColorA returns hue in
 * degrees. hsv_to_rgb and ToColor use the same six-sector formula; hsvToRgb uses the i/f/p/q/t
 * form.
 */
using System;
using UnityEngine;

public class ColorConvert
{
    /// <summary>
    /// The hue is not wrapped into 0–1. Example: (1, 0, 0.5) gives delta 1, deltaRGB.g = 4/6 and
    /// deltaRGB.b = 3.5/6, so hue = -1/12.
    /// </summary>
    public static Color rgb_to_hsv_no_clip(Color RGB)
    {
        Color HSV;

        // converts an RGB color into an HSV color
        Color deltaRGB;
        HSV = new Color();

        // And make sure alpha is the same
        HSV.a = RGB.a;

        // Work out the min and max RGB (used later)
        float min, max;
        if (RGB.r > RGB.g)
        {
            max = RGB.r;
            min = RGB.g;
        }
        else
        {
           max = RGB.g;
            min = RGB.r;
        }
        if (RGB.b > max) max = RGB.b;
        if (RGB.b < min) min = RGB.b;

        // Hue

        HSV.r = 0;
        HSV.g = 0;

        HSV.b = max;
        //Saturation
        float delta = max - min;
        // Gray, including black, has delta 0, so hue and saturation stay 0 and the division by
        // HSV.b is never reached with max 0.
        if (delta != 0)
        {
             HSV.g = (delta / HSV.b);

            // Work out the difference between each colour if compared to max
            deltaRGB.r = (HSV.b - RGB.r + (3.0f * delta)) / (6.0f * delta);
            deltaRGB.g = (HSV.b - RGB.g + (3.0f * delta)) / (6.0f * delta);
            deltaRGB.b = (HSV.b - RGB.b + (3.0f * delta)) / (6.0f * delta);
            
            // Red is checked first, so when red ties with another channel at max, the red formula
            // is used.
            if (RGB.r == HSV.b)
                HSV.r = deltaRGB.b - deltaRGB.g;
            else
                if (RGB.g == HSV.b)
                    HSV.r = (1.0f / 3.0f) + deltaRGB.r - deltaRGB.b;
                else if (RGB.b == HSV.b)
                    HSV.r =  (2.0f / 3.0f) + deltaRGB.g - deltaRGB.r;
        }
        return HSV;
    }

    /// <summary>
    /// Hue is scaled to degrees and split into six 60° sectors. Example: (0.5, 1, 1) gives H 180,
    /// which lands in the H&lt;240 branch: R 0, G 1, B 1 (cyan). H above 360 gives black, and the
    /// result is clamped to 0–1.
    /// </summary>
    public static Color hsv_to_rgb(Color HSV)
    {
        float R=HSV.b;
        float G=HSV.b;
        float B=HSV.b;
        if (HSV.g != 0)
        {
            float var_h = HSV.b;
            // var_i is the chroma (value × saturation), and var_2 is the smallest channel, value
            // minus chroma.
            float var_i = HSV.b * HSV.g;
            float var_2 = HSV.b - var_i;
            float H = (HSV.r * 360);

            if ( H<60)
            {
                R = var_h; 
				G = H * var_i / (60) + var_2;
                B = var_2;
            }
            else if (H<120)
            {
                R = -(H - 120) * var_i / (60) + var_2; 
				G = var_h;
                B = var_2 ;
            }
            else if (H<180)
            { R = var_2; G = var_h; B = (H - 120) * var_i / (60) + var_2; }
            else if  (H<240)
            {
				R = var_2; G = -(H - 240) * var_i / (60) + var_2; B = var_h;
            }
            else if  (H<300)
            { R = (H - 240) * var_i / (60) + var_2; G = var_2; B = var_h; }
            else if  (H<=360)
            { R = var_h; G = var_2; B = -(H - 360) * var_i / (60) + var_2; }
            else
            { R = 0; G = 0; B = 0; }
        }
        return new Color(Mathf.Clamp01(R), Mathf.Clamp01(G), Mathf.Clamp01(B),HSV.a);
    }

    [Serializable]
    public struct HSBColor
    {
        public float hue;
        public float saturation;
        public float brightness;
        public float alpha;

        public HSBColor(float h, float s, float b, float a)
        {
            this.hue = h;
            this.saturation = s;
            this.brightness = b;
            this.alpha = a;
        }

        public HSBColor(float h, float s, float b)
        {
            this.hue = h;
            this.saturation = s;
            this.brightness = b;
            this.alpha = 1f;
        }

        /// <summary>
        /// Copies every field from FromColor, so both give the same result.
        /// </summary>
        public HSBColor(Color col)
        {
            HSBColor temp = FromColor(col);
            hue = temp.hue;
            saturation = temp.saturation;
            brightness = temp.brightness;
            alpha = temp.alpha;
        }

        /// <summary>
        /// Example: (1, 0.5, 0) has max 1 and dif 1; red is max and b is not above g, so hue =
        /// 0.5·60 = 30°, giving 1/12, with saturation 1 and brightness 1. A colour with max 0
        /// returns all zeros with its alpha.
        /// </summary>
        public static HSBColor FromColor(Color color)
        {
            HSBColor ret = new HSBColor(0f, 0f, 0f, color.a);

            float r = color.r;
            float g = color.g;
            float b = color.b;


            float max = Mathf.Max(r, Mathf.Max(g, b));

            if (max <= 0)
            {
                return ret;
            }

            float min = Mathf.Min(r, Mathf.Min(g, b));
            float dif = max - min;

            if (max > min)
            {
                // Green is tested before blue, so yellow (1, 1, 0) takes this branch: (0 − 1)·60 +
                // 120 = 60°.
                if (g == max)
                {
                    ret.hue = (b - r) / dif * 60f + 120f;
                }
                else if (b == max)
                {
                    ret.hue = (r - g) / dif * 60f + 240f;
                }
                else if (b > g)
                {
                    ret.hue = (g - b) / dif * 60f + 360f;
                }
                else
                {
                    ret.hue = (g - b) / dif * 60f;
                }
                if (ret.hue < 0)
                {
                    ret.hue = ret.hue + 360f;
                }
            }
            else
            {
                ret.hue = 0;
            }

            ret.hue *= 1f / 360f;
            ret.saturation = (dif / max) * 1f;
            ret.brightness = max;

            return ret;
        }
        /// <summary>
        /// Only hue is set, and it stays in degrees (0–360) rather than 0–1; saturation, brightness
        /// and alpha are left at 0. Example: (1, 0.5, 0) gives 30.
        /// </summary>
        public static HSBColor FromColorA(Color col)
        {
            float R = col.r;
            float G = col.g;
            float B = col.b;

             float H = 0.0f;

            // Gray (R=G=B) gets hue 0.
            if ((R >= G) && (G >= B)) H = (R > B) ? 60 * (G - B) / (R - B) : 0.0f;
            else
                if ((G > R) && (R >= B)) H = 60 * (2 - (R - B) / (G - B));
                else
                    if ((G >= B) && (B > R)) H = 60 * (2 + (B - R) / (G - R));
                    else
                        if ((B > G) && (G > R)) H = 60 * (4 - (G - R) / (B - R));
                        else
                            if ((B > R) && (R >= G)) H = 60 * (4 + (R - G) / (B - G));
                            else
                                if ((R >= B) && (B > G)) H = 60 * (6 - (B - G) / (R - G));

            return new HSBColor(){hue = H};
        }

        /// <summary>
        /// Same sector formula as hsv_to_rgb, read from the struct fields; saturation 0 gives a
        /// gray equal to brightness.
        /// </summary>
        public static Color ToColor(HSBColor hsbColor)
        {
            float R=hsbColor.brightness;
            float G=hsbColor.brightness;
            float B=hsbColor.brightness;
            if ( hsbColor.saturation != 0)
            {
                float var_h = hsbColor.brightness;
                float var_i = hsbColor.brightness * hsbColor.saturation;
                float var_2 = hsbColor.brightness - var_i;
                float H = hsbColor.hue * 360;

                if ( H<60)
                { 
					R = var_h; 
					G = H * var_i / (60) + var_2; 
					B = var_2; 
                }
				else if (H < 120)
                { 
					R = -(H - 120) * var_i / (60) + var_2; 
					G = var_h; 
					B = var_2; 
                }
				else if (H < 180)
                { 
					R = var_2; 
					G = var_h; 
					B = (H - 120) * var_i / (60) + var_2; 
                }
				else if (H < 240)
                {
					R = var_2; 
					G = -(H - 240) * var_i / (60) + var_2; 
					B = var_h;
                }
				else if (H < 300)
                { 
					R = (H - 240) * var_i / (60) + var_2; 
					G = var_2; 
					B = var_h; 
                }
				else if (H <= 360)
                { 
					R = var_h; 
					G = var_2; 
					B = -(H- 360) * var_i / (60) + var_2; 
                }
				else
                { 
					R = 0; 
					G = 0; 
					B = 0; 
                }
            }

            return new Color(Mathf.Clamp01(R), Mathf.Clamp01(G), Mathf.Clamp01(B), hsbColor.alpha);
        }
        /// <summary>
        /// Example: h 0.25, s 1, v 1 gives i 1, f 0.5 and q 0.5, so case 1 returns (0.5, 1, 0). h 1
        /// gives i 6, which no case matches, so r, g and b stay 0.
        /// </summary>
        public static Color hsvToRgb(float h, float s, float v, float a)
        {
            int i = (int)(h * 6);
            var f = h * 6 - i;
            var p = v * (1 - s);
            var q = v * (1 - f * s);
            var t = v * (1 - (1 - f) * s);

            var r = 0f;
            var g = 0f;
            var b = 0f;

            switch (i)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                case 5: r = v; g = p; b = q; break;
            }
            return new Color(r, g, b, a);
        }
        public Color ToColor()
        {
            return ToColor(this);
        }

        public override string ToString()
        {
            return "H:" + hue + " S:" + saturation + " B:" + brightness;
        }

        public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
        {
            float h, s;

            //if a or b is black, use the hue and saturation of the other color
            if (a.brightness == 0)
            {
                h = b.hue;
                s = b.saturation;
            }
            else if (b.brightness == 0)
            {
                h = a.hue;
                s = a.saturation;
            }
            else
            {
                //gray colors have no hue, so use the hue of the other color
                if (a.saturation == 0)
                {
                    h = b.hue;
                }
                else if (b.saturation == 0)
                {
                    h = a.hue;
                }
                else
                {
                    // LerpAngle takes the shorter way round. Example: 350° to 10° at t 0.5 gives
                    // 360, which is not above 360, so h becomes 1.0, which ToColor still maps to
                    // red.
                    float c = Mathf.LerpAngle(a.hue * 360, b.hue * 360, t);
                    while (c < 0f)
                    {
                        c += 360;
                    }
                    while (c > 360f)
                    {
                        c -= 360f;
                    }
                    h = c / 360f;
                }

                s = Mathf.Lerp(a.saturation, b.saturation, t);
            }

            // Brightness and alpha are always blended linearly, even when hue and saturation come
            // from one side only.
            return new HSBColor(
                h,
                s,
                Mathf.Lerp(a.brightness, b.brightness, t),
                Mathf.Lerp(a.alpha, b.alpha, t));
        }
    }

}
