/*
 * Synchronous file helpers exposed through a singleton built in the static constructor, plus
 * coroutines that start UnityWebRequest loads of a texture and a prefab path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
public class FileLoader
{
	private static FileLoader instance;
	public static FileLoader Instance
	{
		get
		{
			return instance;
		}
	}
	static FileLoader()
	{
		instance = new FileLoader();
	}
	public bool Exists(string _path)
	{
		return File.Exists(_path);
	}
	public Texture2D LoadTexture2D(string _path)
	{
		// LoadImage resizes the texture to the decoded PNG or JPG, so the starting 2x2 size does
		// not matter.
		Texture2D texture2D = new Texture2D(2, 2);
		texture2D.LoadImage(File.ReadAllBytes(_path));
		texture2D.Apply();
		return texture2D;
	}
	public string LoadXml(string _path)
	{
		return File.ReadAllText(_path);
	}

    public void GetTexture()
    {

    }

    IEnumerator SetSprite(SpriteObj obj)
    {
        yield return null;
    }
    IEnumerator LoadTexture(object obj)
    {
		string path = string.Format("{0}/{2}.png", Application.streamingAssetsPath, "", "houpian");
		UnityWebRequest request = UnityWebRequestTexture.GetTexture(path);
		UnityWebRequestAsyncOperation asyncoperation = request.SendWebRequest();
		asyncoperation.completed += (UnityEngine.AsyncOperation operation)=>{
			Debug.Log(operation == asyncoperation);
		};
		// Yielding the operation suspends the coroutine until the request finishes; the completed
		// handler also runs and logs whether it received the same operation object.
		yield return asyncoperation;
		// Connection and protocol errors are logged; any other result reads the texture from the
		// download handler.
		if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
		{
			Debug.Log(request.error);
		}
		else
		{
			DownloadHandlerTexture.GetContent(request);
		}
    }
	IEnumerator LoadModel()
    {
		string path = string.Format("{0}/{1}/{2}.prefab", Application.dataPath, "Resources", "Txu_nan_01_he");
		UnityWebRequest request = UnityWebRequest.Get(path);
		UnityWebRequestAsyncOperation operation = request.SendWebRequest();
		operation.completed += (UnityEngine.AsyncOperation _operation) =>
		{
			Debug.Log(_operation == operation);
		};
		yield return operation;
	}
}
