/*
 * Packs several files into one binary stream and unpacks them again. The layout is an Int32 entry
 * count, then for each entry a length-prefixed name string, an Int32 byte size and the raw bytes.
 * An instance collects FileInfo entries with AddFile and writes them with Save. The static
 * ExtractFromStream and CheckPack read that same layout from any stream. Both close the stream
 * they are given.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class BundleArch {
    /// <summary>
    /// Running total of added file lengths, each cast to int.
    /// </summary>
    public int size;
    private List<FileInfo> _files;
    public string filename;

    public BundleArch(string name) {
        _files = new List<FileInfo>();
        filename = string.Empty;
        filename = name;
    }

    public void AddFile(string filename) {
        FileInfo fi = new FileInfo(filename);

        _files.Add(fi);

        size += (int)fi.Length;
    }

    public void AddFile(FileInfo fi) {
        _files.Add(fi);
        size += (int)fi.Length;
    }

    public static void ExtractFromStream(Stream fs, string path) {
        
        if (fs == null) return;
        BinaryReader br = new BinaryReader(fs);
        int count = br.ReadInt32();
        for (int i=0; i<count; ++i) {
            string fn = br.ReadString();
            int fsz = br.ReadInt32();
            // The name goes through World.GetNameWithoutTarget and is lowercased before it is
            // joined under path.
            string fntrim = World.GetNameWithoutTarget(fn);
            string target = path + "/" + fntrim.ToLower();
            // Entries that resolve outside path are skipped. Their bytes are still read so that
            // the reader stays aligned on the next entry header.
            if (!IsInsideFolder(path, target)) {
                br.ReadBytes(fsz);
                continue;
            }

            FileStream fs2 = null;
            try {
                fs2 = new FileStream(target, FileMode.Create);
            } catch (System.Exception e) {
                if (World.UseDebugLog)
                    Debug.LogError("ERROR : " + e.Message);
                ErrorReportException.SentFormattedMSG("ERROR : " + e.Message, e.StackTrace);
                // If the target file cannot be created, the error is logged and reported, then the
                // payload is consumed and extraction goes on with the next entry.
                br.ReadBytes(fsz);
                continue;
            }
            BinaryWriter bw = new BinaryWriter(fs2);
            byte[] buf = br.ReadBytes(fsz);
            bw.Write(buf);
            bw.Flush();
            bw.Close();
            fs2.Close();
            fs2.Dispose();
        }
        // Closing the reader also closes the caller's stream.
        br.Close();
    }

    private static bool IsInsideFolder(string folder, string file) {
        // The trailing "/" makes the root end in a separator, so a sibling such as "data2/x" does
        // not match the root "data". For example, "data/../x" resolves beside "data" and is
        // rejected.
        string root = Path.GetFullPath(folder + "/");
        string full = Path.GetFullPath(file);
        // The result must be strictly longer than the root, so the folder itself does not count as
        // inside it.
        return full.Length > root.Length && full.StartsWith(root, System.StringComparison.Ordinal);
    }

    public static bool CheckPack(Stream fs) {
        using(BinaryReader br = new BinaryReader(fs))
        {
            if (br.BaseStream.Length < 4)
                return false;
            int count = br.ReadInt32();
            for (int i=0; i<count; ++i) {
                string fn = br.ReadString();
                int fsz = br.ReadInt32();
                // Fails if any declared size runs past the end of the stream. For example, a
                // 10-byte stream holds count 1 (4 bytes), name "a" (2 bytes) and size 100 (4
                // bytes); at position 10, 100 is more than the 0 bytes left, so it returns false.
                if (fsz > br.BaseStream.Length - br.BaseStream.Position)
                    return false;
                br.BaseStream.Position += fsz;
            }
            br.Close();
        }

        return true;
    }

    public void Save() {
        using (FileStream fs = new FileStream(filename, FileMode.Create))
        {
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                // write count
                bw.Write(_files.Count);
                for (int i = 0; i < _files.Count; ++i)
                {
                    // Only the bare file name is stored, without its directory.
                    bw.Write(_files[i].Name);
                    bw.Write((int)_files[i].Length);
                    // write file data
                    FileStream fs2 = _files[i].Open(FileMode.Open);
                    BinaryReader br = new BinaryReader(fs2);
                    // Each file is read whole into memory before it is written out.
                    byte[] buf = br.ReadBytes((int)fs2.Length);
                    bw.Write(buf);
                    br.Close();
                    fs2.Close();
                }
                bw.Flush();
            }
        }
    }

}
