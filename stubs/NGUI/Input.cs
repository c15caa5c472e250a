// Stands in for NGUI 2.x input: UICamera (delivers touches; the project added EnableCollision/IsCollisionEnabled),
// UIButton, UICheckbox, UIInput, UISlider. There is no screen: the host and tests touch an object by calling
// UICamera.Click / UICamera.Press / UICamera.Drag, and type into an input by setting UIInput.text.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	bool collision_ = true;

	// A UICamera sits on a Camera (NGUITools.FindCameraForLayer finds it by its object's layer).
	void Awake()
	{
		if (GetComponent<Camera>() == null)
			gameObject.AddComponent<Camera>();
	}

	public Camera cachedCamera
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			if (cam == null)
				cam = gameObject.AddComponent<Camera>();
			return cam;
		}
	}

	// Turned off, this camera sends no input to its objects (popups turn the others off while they are open).
	public void EnableCollision(bool enable)
	{
		collision_ = enable;
	}

	public bool IsCollisionEnabled()
	{
		return collision_;
	}

	// A touch on target: OnClick to every component of target. Returns false when the touch does not reach it.
	public static bool Click(GameObject target)
	{
		if (!Reaches(target))
			return false;
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// A finger going down (true) or up (false) on target: OnPress(pressed).
	public static bool Press(GameObject target, bool pressed)
	{
		if (!Reaches(target))
			return false;
		target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// A finger moving by delta on target (between its press and release): OnDrag(delta).
	public static bool Drag(GameObject target, Vector2 delta)
	{
		if (!Reaches(target))
			return false;
		target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// A touch reaches an object that is shown (it and its parents active), not a disabled button, and whose camera
	// takes input: the UICamera above it in the hierarchy if there is one, otherwise any UICamera (none at all
	// blocks nothing).
	static bool Reaches(GameObject target)
	{
		if (!target.activeInHierarchy)
			return false;
		UIButton button = target.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return false;
		UICamera own = NGUITools.FindInParents<UICamera>(target);
		if (own != null)
			return own.collision_;
		UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		if (cameras.Length == 0)
			return true;
		foreach (UICamera cam in cameras)
		{
			if (cam.collision_)
				return true;
		}
		return false;
	}
}

public class UIButton : MonoBehaviour
{
	// A disabled button takes no touches.
	public bool isEnabled = true;
}

// Sends OnActivate(isChecked) to its own object whenever isChecked changes. With a radioButtonRoot, checking it
// unchecks every other checkbox under that root, and a touch does not uncheck it.
public class UICheckbox : MonoBehaviour
{
	// A property, not a field, so that nothing fills it in by itself: the host or a test sets the group's root.
	public Transform radioButtonRoot { get; set; }

	// Checked by the scene: it gets checked in its Start, which sends OnActivate(true) like a touch.
	public bool startsChecked;

	bool checked_;

	protected void Start()
	{
		if (startsChecked)
			isChecked = true;
	}

	public bool isChecked
	{
		get { return checked_; }
		set
		{
			if (value == checked_)
				return;
			if (value && radioButtonRoot != null)
			{
				foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				{
					if (other != this)
						other.isChecked = false;
				}
			}
			checked_ = value;
			gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected void OnClick()
	{
		if (radioButtonRoot != null && checked_)
			return;
		isChecked = !checked_;
	}
}

public class UIInput : MonoBehaviour
{
	public string text = "";
	public bool selected;
}

public class UISlider : MonoBehaviour
{
	public int numberOfSteps;

	float value_ = 1f;

	// Kept within 0..1.
	public float sliderValue
	{
		get { return value_; }
		set { value_ = Mathf.Clamp(value, 0f, 1f); }
	}
}
