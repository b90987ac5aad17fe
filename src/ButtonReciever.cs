/*
 * Runs one stored action when Unity's OnClick message reaches this component.
 */
using UnityEngine;
using System;
public class ButtonReciever : MonoBehaviour {
	
	Action _clickAct;

	public void SetAction(Action act)
	{
	
		// Replaces any earlier action; null disables clicks.
		_clickAct = act;
	}

	void OnClick()
	{
		if (_clickAct != null)
			_clickAct();
		
	}

}
