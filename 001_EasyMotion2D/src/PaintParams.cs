/*
 * Keeps a named pair of colour palettes for a paint material, pushes them into the material's
 * shader properties, and stores them as a binary .bytes file in the cache directory. When that
 * file is missing, Load first copies a bundled TextAsset into the cache. It then reads an int
 * count followed by that many Palitra records. Save writes the array length and each record in the
 * same layout. Each record holds the base colour, hue colour, preset distance, preset count and
 * preset colours, every colour as four floats in a, r, g, b order.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

    /// <summary>
    /// Slot 0 starts opaque (alpha 1) and slot 1 transparent (alpha 0); Load overwrites slots from
    /// the file.
    /// </summary>
    public class PaintParams
    {
        public string m_Name;

        public Vector2 m_PresetsScrollPos = Vector2.zero;
        public Vector2 m_PalitrScrollPos = Vector2.zero;

        public Palitra[] m_Palitr;


        public GUIStyle m_StyleFillBox;

        public PaintParams(string name)
        {
            first = true;
            m_Palitr = new Palitra[2];
            m_Name = name;
            m_Palitr[0] = new Palitra();
            m_Palitr[0].m_BaseColor.a = 1.0f;
            m_Palitr[0].m_BaseColorHue.a = 1.0f;

            m_Palitr[1] = new Palitra();
            m_Palitr[1].m_BaseColor.a = 0.0f;
            m_Palitr[1].m_BaseColorHue.a = 0.0f;
        }

        public bool first = true;

        /// <summary>
        /// Does nothing for a null material. Hue colours go to _Color_0/_Color_1 and the passed
        /// fills to _Fill_0/_Fill_1. Distances are divided by 100, so a distance of 25 becomes
        /// 0.25.
        /// </summary>
        public void AssignParams(Material mt, Color cl_0, Color cl_1)
        {
            if (mt == null)
                return;

            mt.SetColor("_Color_0", m_Palitr[0].m_BaseColorHue);
            mt.SetColor("_Color_1", m_Palitr[1].m_BaseColorHue);

            mt.SetColor("_Fill_0", cl_0);
            mt.SetColor("_Fill_1", cl_1);

            float k = 100.0f;
            mt.SetFloat("_HueDistance_0", m_Palitr[0].PresetColorsDistance / k);
            mt.SetFloat("_HueDistance_1", m_Palitr[1].PresetColorsDistance / k);
        }

        public static PaintParams Load(string name)
        {
            string path = ResourcesProc.GetCachedDirectory() + "/" + name + ".bytes";
            // When the cached file is missing, the bundled asset of the same name is written into
            // the cache; null is returned only if the file still does not exist.
            if (!File.Exists(path))
            {
                //try to copy in cache
                TextAsset asset = (TextAsset)ResourceHandler.Load(name);
                File.WriteAllBytes( ResourcesProc.GetCachedDirectory() + "/" + name + ".bytes", asset.bytes);

                if(!File.Exists(path))
                    return null;
            }

            PaintParams pp = new PaintParams(name);
            pp.m_Name = name;

            // try to get from cached


            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {

                    // The stored count must not exceed the two slots of m_Palitr, or the
                    // assignment throws; a smaller count leaves the constructor's default palettes
                    // in the remaining slots.
                    int count = br.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        Palitra palitra = new Palitra();
                        palitra.Load(br);
                        pp.m_Palitr[i] = palitra;
                    }
                }
            }

            return pp;
        }

        public string Save()
        {
            string path = ResourcesProc.GetCachedDirectory() + "/" + m_Name + ".bytes";

            // FileMode.Create overwrites any existing file; the returned path is the one Load
            // reads for the same name.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    int len = m_Palitr.Length;
                    bw.Write(len);
                    for (int i = 0; i < len; i++)
                    {
                        Palitra palitra = m_Palitr[i];
                        palitra.Save(bw);
                    }
                }
            }

            return path;
        }
    }

    public class Palitra
    {
        public Color m_BaseColor;
        public Color m_BaseColorHue;
        public List<Color> m_PresetColors;
        public Vector2 m_PalitrScrollPos = new Vector2();
        float m_PresetColorsDistance = 0;
        public float PresetColorsDistance
        {
            get
            {
                return m_PresetColorsDistance;
            }
            set
            {
                m_PresetColorsDistance = value;
            }
        }
        public int curr_sel;

        public Palitra()
        {
            // Five white presets by default; Load clears them before reading the stored list.
            m_PresetColors = new List<Color>();
            m_PresetColors.Add(Color.white);
            m_PresetColors.Add(Color.white);
            m_PresetColors.Add(Color.white);
            m_PresetColors.Add(Color.white);
            m_PresetColors.Add(Color.white);
        }

        public void Load(BinaryReader br)
        {
            m_PresetColors.Clear();
            m_BaseColor = new Color();
            // The field order a, r, g, b here must match Save exactly, or every later value is
            // read from the wrong offset.
            m_BaseColor.a = br.ReadSingle();
            m_BaseColor.r = br.ReadSingle();
            m_BaseColor.g = br.ReadSingle();
            m_BaseColor.b = br.ReadSingle();

            m_BaseColorHue = new Color();
            m_BaseColorHue.a = br.ReadSingle();
            m_BaseColorHue.r = br.ReadSingle();
            m_BaseColorHue.g = br.ReadSingle();
            m_BaseColorHue.b = br.ReadSingle();

            PresetColorsDistance = br.ReadSingle();

            int count = br.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                Color cl = new Color();
                cl.a = br.ReadSingle();
                cl.r = br.ReadSingle();
                cl.g = br.ReadSingle();
                cl.b = br.ReadSingle();

                m_PresetColors.Add(cl);
            }
        }

        public void Save(BinaryWriter br)
        {
            br.Write(m_BaseColor.a);
            br.Write(m_BaseColor.r);
            br.Write(m_BaseColor.g);
            br.Write(m_BaseColor.b);

            // The hue colour is recomputed from the base colour before writing, so Save also
            // changes m_BaseColorHue in memory and the stored hue always matches the base.
            m_BaseColorHue = ColorConvert.rgb_to_hsv_no_clip(m_BaseColor);

            br.Write(m_BaseColorHue.a);
            br.Write(m_BaseColorHue.r);
            br.Write(m_BaseColorHue.g);
            br.Write(m_BaseColorHue.b);

            br.Write(PresetColorsDistance);

            int count = m_PresetColors.Count;
            br.Write(count);

            for(int i = 0; i < count; i++)
            {
                Color cl = m_PresetColors[i];
                br.Write(cl.a);
                br.Write(cl.r);
                br.Write(cl.g);
                br.Write(cl.b);
            }
        }
    }
