/*
 * A touchable element that runs its stored action when a touch begins, and skips all base touch
 * handling while disableTouches is set.
 */
using System;
using UnityEngine;

public class Button : TouchLogicV2
{
	#region fields

	public bool disableTouches;
	private Action action;

	#endregion fields

	#region methods

	public override void Update()
	{
		if(!this.disableTouches)
		{
			base.Update();
		}
	}

	public void Callback(Action action)
	{
		this.action = action;
	}

	public override void OnTouchBegan()
	{
		if(action != null)
		{
			action();
		}
	}

	#endregion methods
}
