/*
 * Keeps key-value data in Unity's PlayerPrefs and prefixes every key with markValue, which keeps
 * these entries apart from other PlayerPrefs keys. Strings, ints and floats map straight onto
 * PlayerPrefs, while other types are serialized with BinaryFormatter and stored as Base64 text.
 */
using System;
using System.IO;

using UnityEngine;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// 터미널 외부와 상관없이 어플리케이션이 종료되어도 정보가 유지되어야 할 경우 PlayerPrefs로 관리
/// </summary>
public class TerminalLocalDBManager : SingletonMono<TerminalLocalDBManager>
{
    /// <summary>
    /// Every key passed in is prefixed, so "Volume" is stored as "SR_Volume"; reads and writes must
    /// both go through this class for keys to match.
    /// </summary>
    private readonly string markValue = "SR_";

    public bool IsContains(string keyValue)
	{
        return PlayerPrefs.HasKey(this.markValue + keyValue);
    }

	public string GetString(string loadKey)
	{
		// A missing key reads as an empty string here and as 0 in GetInt and GetFloat.
		return PlayerPrefs.GetString(this.markValue + loadKey, string.Empty);
	}

	public int GetInt(string loadKey)
	{
		return PlayerPrefs.GetInt(this.markValue + loadKey, 0);
	}

	public float GetFloat(string loadKey)
	{
		return PlayerPrefs.GetFloat(this.markValue + loadKey, 0);
	}

    public T GetValue<T>(string loadKey) where T : new()
    {
        string sSerializedValue = PlayerPrefs.GetString(this.markValue + loadKey);
        // A missing or empty entry returns default(T), which is null for reference types despite
        // the new() constraint.
        if (false == string.IsNullOrEmpty(sSerializedValue))
        {
			BinaryFormatter b = new BinaryFormatter();
			MemoryStream s = new MemoryStream(Convert.FromBase64String(sSerializedValue));
            // The cast throws InvalidCastException if the stored data was written for another
            // type.
            T v = (T)b.Deserialize(s);
            return v;
        }
        return default(T);
    }

    public void SetString(string saveKey, string value)
    {
        PlayerPrefs.SetString(this.markValue + saveKey, value);
    }

    public void SetInt(string saveKey, int value)
    {
        PlayerPrefs.SetInt(this.markValue + saveKey, value);
    }

    public void Setfloat(string saveKey, float value)
    {
        PlayerPrefs.SetFloat(this.markValue + saveKey, value);
    }
	
    public void SetValue<T>(string saveKey, T value) where T : new()
    {
        BinaryFormatter b = new BinaryFormatter();
        MemoryStream s = new MemoryStream();
        b.Serialize(s, value);
        PlayerPrefs.SetString(this.markValue + saveKey, Convert.ToBase64String(s.GetBuffer()));
    }


    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
