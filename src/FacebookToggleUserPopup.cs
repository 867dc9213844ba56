/*
 * Lists Facebook friends as toggleable rows, with an optional select-all box. Enable sets that
 * box, and UpdateInformation switches it between active and inactive visuals by login state.
 * ToggleAll writes IsToggled on the user data first and then redraws the pooled rows.
 */
using UnityEngine;

public class FacebookToggleUserPopup : FacebookListPopup<FacebookToggleUserField>
{
	[SerializeField] bool toggleAllFriendsButton = true;
	/// <summary>
	/// When on, select-all changes only users whose Installed flag is true.
	/// </summary>
	[SerializeField] bool toggelAllInstalledOnly = true;

	/// <summary>
	/// This also sets the initial select-all state: Enable checks the box only for the Installed
	/// type.
	/// </summary>
	[SerializeField] FacebookToggleUserField.UpdateTypes updateType = FacebookToggleUserField.UpdateTypes.Installed;

	Button askButton;
	Label toggleLabel;

	public override void InitializeBase()
	{
		base.InitializeBase();

		// These transforms exist only with the toggle-all box; UpdateToggle reads them without
		// checking, so it needs this flag on.
		if(toggleAllFriendsButton)
		{
			cachedTransforms.Add("ToggleBox", cachedTransforms["PopupPanel"].FindChild("Content/ToggleField/ToggleBox"));
			cachedTransforms.Add("InactiveToggleBox", cachedTransforms["PopupPanel"].FindChild("Content/ToggleField/InactiveToggleBox"));
			cachedTransforms.Add("Check", cachedTransforms["ToggleBox"].FindChild("Check"));

			askButton = cachedTransforms["PopupPanel"].FindChild("Content/SendButton").GetComponent<Button>();
			toggleLabel = cachedTransforms["PopupPanel"].FindChild("Content/ToggleField/Title").GetComponent<Label>();
		}
	}

	public override void Enable()
	{
		base.Enable();

		if(toggleAllFriendsButton)
			UpdateToggleBox(updateType == FacebookToggleUserField.UpdateTypes.Installed, true);
	}

	protected override void UpdateInformation(bool handleLogin)
	{
		base.UpdateInformation(handleLogin);

		if(!toggleAllFriendsButton)
			return;

		cachedTransforms["ToggleBox"].gameObject.SetActive(!handleLogin);
		cachedTransforms["InactiveToggleBox"].gameObject.SetActive(handleLogin);

		askButton.UpdateState(handleLogin? Button.States.Inactive : Button.States.Active);
		toggleLabel.UpdateState(handleLogin? Label.States.Inactive : Label.States.Active);
	}

	/// <summary>
	/// With installedOnly, users who lack the app keep their previous IsToggled value.
	/// </summary>
	public void ToggleAll(bool toggleState, bool installedOnly = false)
	{
		fbUsers.HandleAction((u)=>{ if(installedOnly == false || u.Installed == true) u.IsToggled = toggleState; });
		
		// Only pooled rows are refreshed, so visible fields match the data just written.
		scrollViewList.ObjectPool.HandleAction((u)=>{ (u as FacebookToggleUserField).UpdateToggleBox(true); });
	}
	
	public override void AddUserField()
	{
		fbUsers.HandleAction((u)=>{

			// One scroll entry is added per user. The first callback fills the row, and the second
			// loads its picture.
			scrollViewList.Add((f)=>{ (f as FacebookToggleUserField).UpdateInformation(u, updateType); }, (f)=>{ (f as FacebookToggleUserField).UpdatePicture(); });
		});
	}
	
	public void UpdateToggle()
	{
		// The value comes from the box itself, so it is not written back.
		UpdateToggleBox(cachedTransforms["ToggleBox"].GetComponent<UIToggle>().value);
	}
	
	public void UpdateToggleBox(bool value, bool changeToggleBox = false)
	{
		ToggleAll(value, toggelAllInstalledOnly);
		cachedTransforms["Check"].gameObject.SetActive(value);
		
		if(changeToggleBox == true)
		{
			cachedTransforms["ToggleBox"].GetComponent<UIToggle>().value = value;
		}
	}
}
