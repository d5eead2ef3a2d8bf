/*
 * Loads and saves a binary build configuration made of version strings, an int pair, report and
 * package strings, a flag, an active host and two host tables. Each property reads or writes one
 * field of a pair chosen by m_Debug, so the flag must be set before values are assigned through
 * them. Read parses the resource written by SaveForGame while playing and the editor file written
 * by SaveForEditor otherwise. The field order in all three must match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameConfig
{
    /// <summary>
    /// Hosts returns m_hosts when m_Debug is true and m_hosts_ext otherwise.
    /// </summary>
    Dictionary<string, string> m_hosts;
    Dictionary<string, string> m_hosts_ext;

    string m_activeHost;
    string m_httpHost;
    string m_mailreport;
    string m_mailreport_ext;
    string m_packagename;
    string m_packagename_ext;
    string m_version;
    string m_version_ext;
    int m_gfx_level;
    int m_gfx_level_ext;
    int m_VersionCode;

    public bool m_Debug = true;
    public string m_obfusc_path = string.Empty;
    public string sign_path = string.Empty;

    public int VersionCode
    {
        get{ return m_VersionCode; }
        set{ m_VersionCode = value; }
    }
    public string Mail
    {
        get{ return m_Debug ? m_mailreport : m_mailreport_ext; }
        set{ if(m_Debug) m_mailreport = value; else m_mailreport_ext = value; }
    }
    public string PackageName
    {
        // Unlike the other string properties, this one selects m_packagename_ext when m_Debug is
        // true. SaveForGame's non-debug branch keeps m_packagename, which matches.
        get{ return m_Debug ? m_packagename_ext : m_packagename; }
        set{ if(m_Debug) m_packagename_ext = value; else m_packagename = value; }
    }
    public string Version
    {
        get{ return m_Debug ? m_version : m_version_ext; }
        set{ if(m_Debug) m_version = value; else m_version_ext = value; }
    }
    public int Referer
    {
        // Referer is backed by the m_gfx_level pair.
        get{ return m_Debug ? m_gfx_level : m_gfx_level_ext; }
        set{ if(m_Debug) m_gfx_level = value; else m_gfx_level_ext = value; }
    }
    public string ActiveHost
    {
        // ActiveHost is backed by m_activeHost in debug and by m_httpHost otherwise.
        get{ return m_Debug ? m_activeHost : m_httpHost; }
        set{ if(m_Debug) m_activeHost = value; else m_httpHost = value; }
    }   
    public Dictionary<string, string> Hosts
    {
        get{ return m_Debug ? m_hosts : m_hosts_ext; }
        set{ if(m_Debug) m_hosts = value; else m_hosts_ext = value; }
    }    

    // Constructor
    private GameConfig()
    {
        // The constructor is private, so instances come only from Read. m_Debug starts true, so
        // until Read loads the flag the properties address the debug fields.
        m_hosts = new Dictionary<string, string>();
        m_hosts_ext = new Dictionary<string, string>();
        m_activeHost = string.Empty;
        m_httpHost = string.Empty;
        m_version = string.Empty;
        m_version_ext = string.Empty;
        m_mailreport = string.Empty;
        m_mailreport_ext = string.Empty;
        m_packagename = string.Empty;
        m_packagename_ext = string.Empty;
        m_Debug = true;
        m_obfusc_path = string.Empty;
        sign_path = string.Empty;
    }
    
	/// <summary>
	/// Read this instance.
	/// </summary>
    public static GameConfig Read()
    {
        GameConfig config = new GameConfig();        

		TextAsset configAsset;
		// In play mode this loads the "config" resource written by SaveForGame. In the editor it
		// loads the asset file written by SaveForEditor.
		if(Application.isPlaying)
			configAsset = (TextAsset)Resources.Load("config", typeof(TextAsset));
		else
			configAsset = (TextAsset)Resources.LoadAssetAtPath("Assets/config/config.bytes", typeof(TextAsset));

        // A missing asset returns null, which callers must handle. An empty asset returns the
        // defaults.
        if(configAsset == null)
        {
            Debug.LogError(" TextAsset config = (TextAsset)Resources.Load(\"config\"); --- FAIL ");
            return null;
        }

        if(configAsset.bytes.Length == 0)
            return config;

        try
        {
            MemoryStream ms = new MemoryStream(configAsset.bytes);
            if(configAsset.bytes.Length == 0)
                return config;
            
            BinaryReader reader = new BinaryReader(ms);
            config.m_version = reader.ReadString();
            config.m_version_ext = reader.ReadString();
            config.m_gfx_level = reader.ReadInt32();
            config.m_gfx_level_ext = reader.ReadInt32();
            config.m_mailreport = reader.ReadString();
            config.m_mailreport_ext = reader.ReadString();
            config.m_packagename_ext = reader.ReadString();
            config.m_packagename = reader.ReadString();
            // The flag is read before ActiveHost, so the setter stores the host in the field
            // matching the loaded mode.
            config.m_Debug = reader.ReadBoolean();
            config.ActiveHost = reader.ReadString();
            
            int hostCount = reader.ReadInt32();
            for(int i = 0; i < hostCount; i++)
            {
                string hostName = reader.ReadString();
                string hostAddress = reader.ReadString();
                // Dictionary.Add throws on a repeated host name. The catch below then returns the
                // config filled only up to that point.
                config.m_hosts.Add(hostName, hostAddress);
            }

            hostCount = reader.ReadInt32();
            for(int i = 0; i < hostCount; i++)
            {
                string hostName = reader.ReadString();
                string hostAddress = reader.ReadString();
                config.m_hosts_ext.Add(hostName, hostAddress);
            }

            // Only the editor file has the two trailing path strings. Reading them in play would
            // run past the end of the game file.
            if(!Application.isPlaying)
            {
                config.m_obfusc_path = reader.ReadString();
                config.sign_path = reader.ReadString();
            }

            reader.Close();
            ms.Close();
            ms.Dispose();
            ms = null;
        }
        catch(Exception ex)
        {
            // Any read failure, such as truncated data, is reported, and the partly filled config
            // is still returned.
            ErrorReportException.SentFormattedMSG("Config: " + ex.Message, string.Empty);
        }
       
        return config;
    }

	/// <summary>
	/// Saves the game.
	/// </summary>
	public void SaveForGame()
	{
		string path = Application.dataPath + "/Resources/config.bytes";	

		// FileMode.Create replaces any existing file. Disposing the writer at the end of the using
		// block also closes fs.
		FileStream fs = new FileStream(path, FileMode.Create);
		using (BinaryWriter writer = new BinaryWriter(fs))
		{
			// Outside debug mode, the debug-only fields are written as empty strings and 0, so the
			// layout still matches what Read expects.
			if(m_Debug)
			{
				writer.Write(m_version);
				writer.Write(m_version_ext);
				writer.Write(m_gfx_level);
				writer.Write(m_gfx_level_ext);
			
				writer.Write(m_mailreport);
				writer.Write(m_mailreport_ext);
				writer.Write(m_packagename_ext);
				writer.Write(m_packagename);
			}
			else
			{
				writer.Write(string.Empty);
				writer.Write(m_version_ext);
				writer.Write(0);
				writer.Write(m_gfx_level_ext);

				writer.Write(string.Empty);
				writer.Write(m_mailreport_ext);
				writer.Write(string.Empty);
				writer.Write(m_packagename);
			}
			
			writer.Write(m_Debug);

			writer.Write(ActiveHost);
			
			// Debug writes every m_hosts entry followed by an empty second table. Otherwise the
			// first table is empty and the second holds at most the one m_hosts_ext entry named by
			// ActiveHost. For example, host "A" present there writes count 1, then "A", then its
			// URL.
			if(m_Debug)
			{
				writer.Write(m_hosts.Count);	
				foreach(var item in m_hosts)
				{
					writer.Write(item.Key);
					writer.Write(item.Value);
				}
				writer.Write(0);
			}		
			else
			{
				writer.Write(0);
				if(m_hosts_ext.ContainsKey(ActiveHost))
				{
					writer.Write(1);
					string url = m_hosts_ext[ActiveHost];
					writer.Write(ActiveHost);
					writer.Write(url);
				}
				else
					writer.Write(0);
			}
		}
	}

	/// <summary>
	/// Saves for editor.
	/// </summary>
	public void SaveForEditor()
	{
		// The editor file keeps both fields of every pair, both host tables and the two path
		// strings, so it can restore either mode.
		string path = Application.dataPath + "/config/config.bytes";
		
		FileStream fs = new FileStream(path, FileMode.Create);
		using (BinaryWriter writer = new BinaryWriter(fs))
		{
			writer.Write(m_version);
			writer.Write(m_version_ext);
			writer.Write(m_gfx_level);
			writer.Write(m_gfx_level_ext);
			
			writer.Write(m_mailreport);
			writer.Write(m_mailreport_ext);
			writer.Write(m_packagename_ext);
			writer.Write(m_packagename);
			
			writer.Write(m_Debug);		

			writer.Write(ActiveHost);
				
			writer.Write(m_hosts.Count);	
			foreach(var item in m_hosts)
			{
				writer.Write(item.Key);
				writer.Write(item.Value);
			}
				
			writer.Write(m_hosts_ext.Count);	
			foreach(var item in m_hosts_ext)
			{
				writer.Write(item.Key);
				writer.Write(item.Value);
			}		
			
			writer.Write(m_obfusc_path);
			writer.Write(sign_path);
		}
		
		GUI.changed = true;
	}


	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save()
	{		
		// The game file is written first and the editor file second, both from the same in-memory
		// state.
		SaveForGame();
		SaveForEditor();
	}	
}
