/*
 * Parses an XML document from a path or URL, or from a TextAsset's bytes, and answers XPath
 * queries against it. Load failures are caught and only logged, and the "loaded" message in
 * finally is printed either way. After a failure the document is empty rather than null, so
 * queries find no nodes. The protected constructor leaves xmlDoc null, and every query then
 * returns null.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System;
using System.Collections.Generic;

/// <summary>Xml 파일을 로드한다.</summary>
public class XmlAssetLoader
{
	//-----------------------------------------------------------------
	// 필드
	//-----------------------------------------------------------------
	private XmlDocument xmlDoc;	// 로드된 XML파일 Document

	//-----------------------------------------------------------------
	// 생성자 / 소멸자
	//-----------------------------------------------------------------
	/// <summary>[생성자]</summary>
	protected XmlAssetLoader()
	{
	}

	/// <summary>[생성자]</summary>
	public XmlAssetLoader(string url)
	{
		xmlDoc = new XmlDocument();
		// A null resolver stops XmlDocument from fetching external resources such as DTDs while
		// loading.
		xmlDoc.XmlResolver = null;
		try
		{
			xmlDoc.Load(url);
		}
		catch(Exception ex)
		{
			Debug.Log("Err XmlLoader.LoadXml(url) " + url + " / " + ex);
		}
		finally
		{
			Debug.Log("XmlLoader.LoadXml(url) : "+ url + "loaded");
		}
	}

	/// <summary>[생성자]</summary>
	public XmlAssetLoader(TextAsset xmlFile)
	{
		MemoryStream stream;
		XmlReader reader;

		stream = new MemoryStream(xmlFile.bytes);
		reader = XmlReader.Create(stream); 
		xmlDoc = new XmlDocument();

		try
		{
			xmlDoc.Load(reader);
		}
		catch(Exception ex)
		{
			Debug.Log("Err XmlLoader.LoadXml(TextAsset) " + xmlFile.name + " / " + ex);
		}
		finally
		{
			Debug.Log("XmlLoader.LoadXml(TextAsset) : " + xmlFile.name + "loaded");
		}
	}

	//-----------------------------------------------------------------
	// 메소드
	//-----------------------------------------------------------------

	public int? GetAttribute_int(string xPath, string attribute)
	{
		if(xmlDoc == null)
			return null;

		XmlNodeList nodeList = xmlDoc.SelectNodes(xPath);

		//결과가 없으면 리턴
		if(nodeList == null || nodeList.Count == 0)
			return null;

		// Only the first match is read, and it must be an element. A missing attribute reads as
		// "", which fails TryParse and returns null, as does any non-numeric text.
		XmlElement Root = (XmlElement)(nodeList[0]);
		if(Root != null)
		{
			int value = 0;
			if(int.TryParse(Root.GetAttribute(attribute),out value))
			{
				return value;
			}
			else
			{
				return null;
			}
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Pairs key and value nodes by position, so the i-th key's InnerText maps to the i-th value's
	/// InnerText. It returns null when there are no keys or the two counts differ. Duplicate key
	/// text makes Dictionary.Add throw.
	/// </summary>
	public Dictionary<string, string> GetDictionary(string keyXPath, string valueXPath)
	{
		if(xmlDoc == null)
			return null;

		XmlNodeList nodeKeyList = xmlDoc.SelectNodes(keyXPath);
		XmlNodeList nodeValueList = xmlDoc.SelectNodes(valueXPath);

		//결과가 없으면 리턴
		if(nodeKeyList.Count == 0 || nodeKeyList.Count != nodeValueList.Count)
			return null;

		Dictionary<string, string> dic = new Dictionary<string, string>();
		for(int i = 0 ; i < nodeKeyList.Count; ++i)
		{
			dic.Add(nodeKeyList[i].InnerText, nodeValueList[i].InnerText);
		}

		return dic;
	}

	/// <summary>XPath에 따라 첫 노드의 InnerText를 구해서 반환합니다.</summary>
	public string GetString(string xPath)
	{
		if(xmlDoc == null)
			return null;

		XmlNodeList nodeList = xmlDoc.SelectNodes(xPath);

		if(nodeList.Count > 0)
			return nodeList[0].InnerText;
		else
			return null;

	}


}
