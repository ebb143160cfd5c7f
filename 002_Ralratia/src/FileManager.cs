/*
 * Static singleton for loading and saving whole files as byte arrays. Awake deactivates its
 * GameObject, so callers reach it only through instance. Load fills a buffer the caller has
 * already sized and reports only whether data was found, not how many bytes were copied.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// File access: in the emulator it uses System.IO directly, otherwise the native RalratiaADBinding
/// calls.
/// </summary>
public class FileManager : MonoBehaviour {
	private string _path;
	
	public static FileManager instance = null;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		gameObject.active = false;
	}
	
	void OnDestroy()
	{
	}
	
	public bool IsFileExists(string path)
	{
		if(Settings.instance._emulater)
		{
			return File.Exists(path);
		}
		else
		{
			if(RalratiaADBinding.isFileExistNV(path) > 0)
			{
				return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Reads the entire file into the start of bytes, so the buffer must be at least the file's
	/// length or BinaryReader.Read throws.
	/// </summary>
	public bool Load_Native(string path, byte[] bytes)
	{
		int length = 0;
		if(File.Exists(path))
		{
			// FileShare.None opens the file exclusively until both Close calls run.
			FileStream fileread = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
			BinaryReader file = new BinaryReader(fileread);
			file.Read(bytes, 0, (int)fileread.Length);
			length = (int)fileread.Length;
			file.Close ();
			fileread.Close ();
			return true;
		}
		
		return false;
	}
	
	public bool Load(string path, byte[] bytes)
	{
		if(IsFileExists(path))
		{
			if(Settings.instance._emulater)
			{
				return Load_Native(path, bytes);
			}
			else
			{
				byte[] loaded = RalratiaADBinding.loadFileNV(path);
				if(loaded != null && bytes != null)
				{
					// Only the overlap is copied: a 100-byte file into a 64-byte buffer fills all
					// 64 bytes and drops the rest. A null buffer copies nothing, yet the call
					// still returns true when data was loaded.
					System.Array.Copy(loaded, bytes, Mathf.Min(loaded.Length, bytes.Length));
				}
				return loaded != null;
			}
		}
		
		// Returns false when the file does not exist.
		return false;
	}
	
	/// <summary>
	/// FileMode.Create truncates an existing file. Only the first length bytes of data are written,
	/// and the method returns true unless an exception propagates.
	/// </summary>
	public bool Save_Native(string path, byte[] data, int length)
	{
		FileStream filecreate = new FileStream(path, FileMode.Create, FileAccess.Write);
		BinaryWriter file = new BinaryWriter(filecreate);
		file.Write(data, 0, length);
		file.Close ();
		filecreate.Close ();
		
		return true;
	}
	
	public bool Save(string path, byte[] data, int length)
	{
		if(Settings.instance._emulater)
		{
			return Save_Native(path, data, length);
		}
		else
		{
			// The native path passes the whole data array and ignores length; success means the
			// returned size is positive.
			int size = RalratiaADBinding.saveFileNV(path, data);
			if(size > 0)
			{
				return true;
			}
		}

		return false;
	}
}
