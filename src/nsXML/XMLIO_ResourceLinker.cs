/*
 * Loads two resource-name-to-path maps from one XML file: names paired with asset bundle paths,
 * and names paired with default file paths, each matched by position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace nsXML
{
	/// <summary>ResourceLinker.XML 파일을 관리합니다.</summary>
	public class XMLIO_ResourceLinker
	{
		//-----------------------------------------------------------------
		// 필드
		//-----------------------------------------------------------------
		public Dictionary<string, string>	assetBundleResource = new Dictionary<string, string>();
		public Dictionary<string, string>	defaultResource_ = new Dictionary<string, string>();

		//-----------------------------------------------------------------
		// 메소드
		//-----------------------------------------------------------------
		/// <summary>XML 파일을 읽어옵니다.
		/// pathOrURL;로드 할 파일의 경로
		/// </summary>
		public void ReadXML(string pathOrURL)
		{
			XmlAssetLoader loader = new XmlAssetLoader(pathOrURL);

			// Both fields are replaced outright, and either becomes null when its Info lists are
			// empty or have unequal lengths.
			assetBundleResource = loader.GetDictionary("ResourceLinker/AssetBundleResource/Info/ResourceFileName", "ResourceLinker/AssetBundleResource/Info/AssetBundlePath");
			defaultResource_ = loader.GetDictionary("ResourceLinker/DefaultResource/Info/ResourceFileName", "ResourceLinker/DefaultResource/Info/FilePath");
		}
	}
}
