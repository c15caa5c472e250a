/*
 * Fills a UICustomGrid with friend entries through the prefab, building on Start and on each later
 * enable and clearing the UIGrid on disable. ClickGift messages from slots are passed on to
 * shopItemList.
 */
using UnityEngine;

public class GiftFriendList : MonoBehaviour
{
	public GameObject prefab;
	
	public ShopItemList shopItemList;
	
	bool isStarted_;
	
	void Start()
	{
		isStarted_ = true;
		UpdateList();
	}
	
	void OnEnable()
	{
		// The first OnEnable comes before Start, so it skips here and lets Start do the first
		// build, which avoids building twice.
		if(!isStarted_)
			return;
			
		UpdateList();
	}
	
	void OnDisable()
	{
		GetComponent<UIGrid>().Clear();
	}
	
	void UpdateList()
	{
		System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
		
		UserData[] fdata = UserManager.instance.GetFriendList();
		
		int cnt = fdata.Length;
		for(int i = 0; i < cnt; i++)
		{
			// Entries whose usn is 0 or whose isKakaoFriend flag is false are left out.
			if(0 == fdata[i].usn)
				continue;

			if(!fdata[i].isKakaoFriend)
				continue;
			
			list.Add(fdata[i]);
		}
		
		GetComponent<UICustomGrid>().SetDataList(prefab, list);
	}
	
	void ClickGift(UserData userData)
	{
		shopItemList.SendMessage("ClickGift", userData);
	}
}
