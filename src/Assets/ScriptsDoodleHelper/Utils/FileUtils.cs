/*
 * File-system helpers for streaming-asset locations and for moving, copying, deleting, saving and
 * reading files. The move, copy, delete and save methods catch every exception and only log its
 * stack trace, so callers get no failure result. Move, copy and delete also clear a read-only flag
 * before acting on a file.
 */
using System.IO;
using System.Text;
using Doodle;
using UnityEngine;

public class FileUtils
{

	public static void Test()
	{
		// Round-trip check: writes non-ASCII text as UTF-8 under persistentDataPath and logs what
		// is read back.
		string path = Application.persistentDataPath + "/BB.txt";


		File.WriteAllText(path, "保佑这个也能读取成功啊~~hello??.", Encoding.UTF8);
		Debug.Log("===========" + File.ReadAllText(path, Encoding.UTF8));
	}

	public static string GetStreamingAssetsPath()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return Application.dataPath + "/assets/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Application.dataPath + "/Raw/";
		}
		else
		{
			return Application.dataPath + "/DownloadFiles/";
		}
	}

	public static string GetStreamingAssetsWWWURL()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return "jar:file://" + Application.dataPath + "!/assets/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Application.dataPath + "/Raw/";
		}
		else
		{
			return "file://" + Application.dataPath + "/DownloadFiles/";
		}
	}

	/// <summary>
	/// 移动文件，如果B存在，则删除，A移动到B
	/// </summary>
	/// <param name="fileA"></param>
	/// <param name="fileB"></param>
	public static void MoveFile(string fileA, string fileB)
	{
		try
		{
			if (File.Exists(fileA) == false)
			{
				return;
			}
			// File.Move without an overwrite flag throws when the destination exists, so B is
			// deleted first.
			if (File.Exists(fileB) == true)
			{
				DeleteFile(fileB);
			}

			// Clears the read-only flag on the source before moving it.
			FileAttributes f = File.GetAttributes(fileA);
			if ((f & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				f = f & (~FileAttributes.ReadOnly);
				File.SetAttributes(fileA, f);
			}
			File.Move(fileA, fileB);
		}
		catch (System.Exception e)
		{
			// The failure is only logged; the caller is not told.
			Debug.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// 拷贝文件，如果B存在，则删除，A拷贝到B
	/// </summary>
	/// <param name="fileA"></param>
	/// <param name="fileB"></param>
	public static void CopyFile(string fileA, string fileB)
	{
		try
		{
			if (File.Exists(fileA) == false)
			{
				Debug.Log("file A is not exist" + fileA);
				return;
			}
			if (File.Exists(fileB) == true)
			{
				// File.Copy without an overwrite flag throws when the destination exists, so B is
				// deleted first.
				DeleteFile(fileB);
			}

			FileAttributes f = File.GetAttributes(fileA);
			if ((f & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				f = f & (~FileAttributes.ReadOnly);
				File.SetAttributes(fileA, f);
			}
			File.Copy(fileA, fileB);
		}
		catch (System.Exception e)
		{
			Debug.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// 删除文件
	/// </summary>
	/// <param name="fileFullName"></param>
	public static void DeleteFile(string fileFullName)
	{
		try
		{
			if (File.Exists(fileFullName) == false)
			{
				return;
			}
			FileAttributes f = File.GetAttributes(fileFullName);
			if ((f & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				// File.Delete throws on a read-only file, so the flag is cleared first.
				f = f & (~FileAttributes.ReadOnly);
				File.SetAttributes(fileFullName, f);
			}
			File.Delete(fileFullName);
		}
		catch (System.Exception e)
		{
			Debug.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// 保存文件
	/// </summary>
	/// <param name="filePath"></param>
	/// <param name="buffer"></param>
	public static void SaveFile(string filePath, byte[] buffer)
	{
		try
		{
			// File.Create overwrites an existing file, and the whole buffer is written to it.
			Stream stream = File.Create(filePath);
			stream.Write(buffer, 0, buffer.Length);
			stream.Close();
		}
		catch (System.Exception e)
		{
			Debug.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// 读取文件，不存在则返回 null
	/// </summary>
	/// <param name="filePath"></param>
	/// <returns></returns>
	public static byte[] ReadFile(string filePath)
	{
		// Unlike the helpers above, this does not catch read errors other than a missing file.
		if (File.Exists(filePath) == false)
		{
			return null;
		}
		return File.ReadAllBytes(filePath);
	}

	/// <summary>
	/// 检查文件存在
	/// </summary>
	/// <param name="filePath"></param>
	/// <returns></returns>
	public static bool CheckFileExist(string filePath)
	{
		if (System.IO.File.Exists(filePath) == false)
		{
			return false;
		}
		return true;
	}
}
