/*
 * Relays click, activate, press, drag and scroll messages received here to targetObject, or to the
 * parent when none is set, using Unity's SendMessage. eventFunctionName limits relaying to one
 * event, and methodName renames only OnClick and OnActivate.
 */
using UnityEngine;

public class ClickMessageToParent : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	// public member variables
	
	public GameObject targetObject;
	public string eventFunctionName = string.Empty;
	public string methodName = string.Empty;
	

	////////////////////////////////////////////////////////////////
	// private member functions
	
	bool CheckEventFunctionName(string functionName)
	{
		// An empty filter lets every event through.
		if (eventFunctionName.Length == 0)
			return true;
		
		return eventFunctionName == functionName;
	}
	
	void OnClick()
	{
		if (CheckEventFunctionName("OnClick") == false)
			return;
		
		if (methodName.Length == 0)
		{
			// The sender's transform is passed along, so the receiver gets the object that was
			// clicked.
			SendMessageToTarget("OnClick", transform);
		}
		else
		{
			SendMessageToTarget(methodName, transform);
		}
	}
	
	void OnActivate(bool isActive)
	{
		if (CheckEventFunctionName("OnActivate") == false)
			return;
		
		if (methodName.Length == 0)
		{
			SendMessageToTarget("OnActivate", isActive);
		}
		else
		{
			SendMessageToTarget(methodName, isActive);
		}
	}
	
	void OnPress(bool pressed)
	{
		if (CheckEventFunctionName("OnPress") == false)
			return;
		
		SendMessageToTarget("OnPress", pressed);
	}
	
	void OnDrag(Vector2 delta)
	{
		if (CheckEventFunctionName("OnDrag") == false)
			return;
		
		SendMessageToTarget("OnDrag", delta);
	}
	
	void OnScroll(float delta)
	{
		if (CheckEventFunctionName("OnScroll") == false)
			return;
		
		SendMessageToTarget("OnScroll", delta);
	}
	
	void SendMessageToTarget(string methodName, object value = null)
	{
		GameObject gameObject = targetObject;
		
		// Without targetObject the parent is used, so the object then needs a parent.
		if (null == gameObject)
			gameObject = transform.parent.gameObject;
		
		// Every caller here passes a boxed value, which is never null, so the argument-less send
		// is reached only through the default parameter.
		if (null == value)
		{
			gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
