// Stand-in for NGUI's UIButton, UIToggle, UISlider, UICamera and TweenColor: the state the game sets and reads.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

// Takes touches only while enabled.
public class UICamera : MonoBehaviour
{
}

// Blinks its widget while enabled; only the enabled state is kept here.
public class TweenColor : MonoBehaviour
{
}
