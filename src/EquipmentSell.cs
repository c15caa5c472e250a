/*
 * A modal popup singleton. Showing it turns off input collision on every other UI camera that
 * currently has it on, remembers those cameras, and shows a message with either an OK or a manage
 * button. Pressing OK hides it and re-enables only the remembered cameras. It then sends the
 * stored method name to the stored receiver, or, when there is no receiver and the name is
 * "MoveToManage", switches to the manage scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentSell : MonoBehaviour {
	// static member
	private static EquipmentSell instance_ = null;
	
	// inspector member
	public UICamera rootCamera;
	public UISysFontLabel msgLabel;
	public UIButton okButton;
	public UIButton manageButton;
	
	// private member
	private GameObject eventReceiver_ = null;
	private string okMethodName_ = null;
	private string cancelMethodName_ = null;
	private List<UICamera> cameraList_ = new List<UICamera>();
	
	// 진행중인 모든 UI를 클릭을 막고 팝업을 띄운다.
	public void ShowReady(string msg, GameObject eventReceiver = null, string okMethodName = "")
	{
		// Must run before SetActive(true), because EnableCollision reads activeSelf to decide
		// whether to clear the remembered cameras.
		EnableCollision(false);
		
		gameObject.SetActive(true);
		
		// 확인 버튼이 활성화 됨.
		okButton.gameObject.SetActive(true);
		manageButton.gameObject.SetActive(false);

		// 확인버튼은 활성화 된 경우.
		msgLabel.Text = msg;
		eventReceiver_ = eventReceiver;
		okMethodName_ = okMethodName;
	}
	
	public void ShowShop(string msg, GameObject eventReceiver = null, string okMethodName = "")
	{
		EnableCollision(false);
		
		gameObject.SetActive(true);
		
		// 관리 버튼이 활성화 된다.
		manageButton.gameObject.SetActive(true);
		okButton.gameObject.SetActive(false);

		msgLabel.Text = msg;
		eventReceiver_ = eventReceiver;
		okMethodName_ = okMethodName;
	}

	private void onPressOk()
	{
		// Hide runs first, so the cameras are re-enabled and the popup is inactive by the time the
		// receiver handles the message.
		Hide();
		
		if(null != eventReceiver_)
			eventReceiver_.SendMessage(okMethodName_, SendMessageOptions.DontRequireReceiver);
		else if("MoveToManage" == okMethodName_)
			LobbySceneBase.instance.SwitchScene(LobbyScene.Manage);
	}
		
	private void Hide()
	{
		EnableCollision(true);
		
		gameObject.SetActive(false);
	}
	
	private void EnableCollision(bool enable)
	{
		if(!enable) // 막는다.
		{
			// While already shown, keep the cameras recorded by the earlier call.
			if(!gameObject.activeSelf) cameraList_.Clear();
			
			UICamera[] cams = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			
			foreach(UICamera cam in cams) 
			{
				// rootCamera, which the popup itself uses, is never disabled.
				if(cam == rootCamera) continue;
				
				if(cam.IsCollisionEnabled() == true)
				{
					cam.EnableCollision(false);
					cameraList_.Add(cam);
				}
			}
		}
		else
		{
			// Only cameras this popup turned off are turned back on. Destroyed cameras are skipped
			// by the null check.
			foreach(UICamera cam in cameraList_)
			{
				if(null != cam) cam.EnableCollision(true);
			}
		}
	}
	
	public static EquipmentSell instance
	{
		get
		{
			// On first access it finds an existing instance in the scene, or else loads and
			// instantiates the prefab. Either way it starts hidden until ShowReady or ShowShop is
			// called.
			if(null == instance_)
			{
				instance_ = FindObjectOfType(typeof(EquipmentSell)) as EquipmentSell;
				if(null == instance_)
				{
					GameObject prefab = AssetBundleLoader.Load("ui/EquipmentSell.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<EquipmentSell>();
				}
				
				instance_.gameObject.SetActive(false);
			}
			
			return instance_;
		}
	}
}
