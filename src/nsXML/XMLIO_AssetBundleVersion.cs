/*
 * Reads asset bundle versions from a TextAsset into loaddatas, pairing each Info's ABPath with its
 * ABVer by position. Versions that do not parse as int are logged and skipped. If no valid list is
 * found, nothing is added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace nsXML
{
	/// <summary>AssetBundleVersion.XML 파일을 관리합니다.</summary>
	public class XMLIO_AssetBundleVersion
	{
		//-----------------------------------------------------------------
		// 필드
		//-----------------------------------------------------------------
		/// <summary>로드된 XML 데이터</summary>
		public	Dictionary<string, int> loaddatas = new Dictionary<string, int>();

		//-----------------------------------------------------------------
		// 메소드
		//-----------------------------------------------------------------
		/// <summary>XML 파일을 읽어옵니다.
		/// textAsset;로드 할 XML 에셋
		/// </summary>
		public void ReadXML(TextAsset textAsset)
		{
			XmlAssetLoader loader = new XmlAssetLoader(textAsset);
			Dictionary<string, string> tmpDic = loader.GetDictionary("AssetBundleVersion/Info/ABPath", "AssetBundleVersion/Info/ABVer");
			if(tmpDic == null)
			{
				Debug.LogError("Err : nsXML.XMLIO_AssetBundleVersion.Load() / no version data");
				return;
			}

			foreach(var pair in tmpDic)
			{
				int value = 0;
				if(int.TryParse(pair.Value, out value) == false)
				{
					Debug.LogError("Err : nsXML.XMLIO_AssetBundleVersion.Load() / Key :" + pair.Key + "/ value:" + value);
					continue;
				}
				// Add throws if the path is already present, for example when ReadXML is called
				// twice on the same instance.
				loaddatas.Add(pair.Key, value);
			}
		}
	}
}
