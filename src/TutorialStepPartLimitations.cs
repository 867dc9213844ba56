/*
 * Tutorial step part that copies its allowed UI object name and UI check type onto TutorialManager
 * and then runs the base step logic. These are plain assignments, so each execution replaces
 * whatever values an earlier step left there, and a null or empty name is copied as it is.
 */
using UnityEngine;

public class TutorialStepPartLimitations : TutorialStepExecutePart
{
	[SerializeField]
	private string allowedUIObject;

	[SerializeField]
	private bool freeCurrency;

	[SerializeField]
	private TutorialManager.UICheckTypes uiCheckType;

	public string AllowedUIObject
	{
		get
		{
			return this.allowedUIObject;
		}
		set
		{
			this.allowedUIObject = value;
		}
	}

	public bool FreeCurrency
	{
		get
		{
			return this.freeCurrency;
		}
		set
		{
			this.freeCurrency = value;
		}
	}

	public TutorialManager.UICheckTypes UiCheckType
	{
		get { return uiCheckType; }
		set { uiCheckType = value; }
	}

	public override void Execute(bool priority)
	{
		Manager<TutorialManager>.Instance.AllowedUIObject = this.AllowedUIObject;
		Manager<TutorialManager>.Instance.UiCheckType = uiCheckType;
		base.Execute(priority);
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
}
