/*
 * Shows the current camera control type on a button label and cycles to the next ControlType on
 * each press, saving the choice through EventManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlPicker : MonoBehaviour
{
	public Text buttonText;
	private ControlType rotateControlInput;
	int index = 0;

	void Start ()
	{
		EventManager.GetCameraControl(SetControlType);	
	}

	private void SetControlType (int control)
	{
		rotateControlInput = (ControlType)control;
		index = control;
		switch (rotateControlInput) {
		case ControlType.Tilt:
			break;
		case ControlType.Touch:
			break;
		}

		buttonText.text = rotateControlInput.ToString();
	}
	
	public void SwitchControls ()
	{
		index++;

		// Moves to the next integer value and wraps to 0 when that value is not defined in
		// ControlType.
		if (!System.Enum.IsDefined(typeof(ControlType), index))
		{
			index = 0;
		}

		SetControlType(index);
		EventManager.SetCameraControl(index);		
	}
}
