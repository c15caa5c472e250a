using UnityEngine;
using System;

/// <summary>
/// One request of WWWUtil. A clone is a fresh try of the same request: not failed, no WWW yet.
/// </summary>
public class WWWData : ICloneable
{
	public WWW www;
	public string url;
	public WWWForm form;
	public bool encoded;
	public bool isGamePacket;
	public GameObject receiver;
	public string successMethod;
	public string failMethod;
	public bool failed;
	public int retryCount;

	public object Clone()
	{
		WWWData data = (WWWData)MemberwiseClone();
		data.www = null;
		data.failed = false;
		return data;
	}
}
