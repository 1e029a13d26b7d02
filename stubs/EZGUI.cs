// Stand-in for the UI plug-in's controls: texts, fields, sliders, buttons, radio groups and
// panel managers, state only (nothing is drawn).
using UnityEngine;

public class POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }
}

public class SpriteText : MonoBehaviour
{
	public string Text = "";
	public Color color = Color.white;
	public void SetColor(Color c) { color = c; }
}

public class UITextField : MonoBehaviour
{
	public string Text = "";
}

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
	public CONTROL_STATE controlState { get; private set; }
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;

	public void SetControlState(CONTROL_STATE state) { controlState = state; }
}

public class UIBtnChangePanel : UIButton { }

public class UIStateToggleBtn : MonoBehaviour
{
	public int StateNum { get; private set; }
	public void SetState(int state) { StateNum = state; }
}

/// <summary>Keeps its value within 0..1.</summary>
public class UISlider : MonoBehaviour
{
	float _value;
	public float defaultValue;
	UIButton knob;
	public float Value { get { return _value; } set { _value = value < 0 ? 0 : value > 1 ? 1 : value; } }
	public UIButton GetKnob()
	{
		if (!knob)
		{
			knob = new GameObject(name + " knob").AddComponent<UIButton>();
			knob.transform.parent = transform;
		}
		return knob;
	}
}

/// <summary>Setting Value true clears the other radio buttons under the same parent.</summary>
public class UIRadioBtn : MonoBehaviour
{
	bool _value;
	public string methodToInvoke;
	public bool Value
	{
		get { return _value; }
		set
		{
			_value = value;
			if (value && transform.parent != null)
				foreach (Transform t in transform.parent)
				{
					UIRadioBtn other = t.GetComponent<UIRadioBtn>();
					if (other && other != this) other._value = false;
				}
		}
	}
}

/// <summary>index is set by the scene, 1-based.</summary>
public class UIPanel : MonoBehaviour
{
	public int index;
}

public class UIPanelManager : MonoBehaviour
{
	public UIPanel initialPanel;
	UIPanel current;
	public UIPanel CurrentPanel { get { return current != null ? current : initialPanel; } }

	/// <summary>Makes the child panel of that name current; an unknown name changes nothing.</summary>
	public void BringIn(string panelName)
	{
		Transform t = transform.Find(panelName);
		if (t != null && t.GetComponent<UIPanel>()) current = t.GetComponent<UIPanel>();
	}
}
