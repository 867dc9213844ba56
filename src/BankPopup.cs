/*
 * Drives the bank popup: when the bank can store, it shows one panel per banking option; otherwise
 * it shows a withdrawal view with the profit, a countdown and a withdraw button. While withdrawal
 * is not yet allowed, a coroutine polls the bank every half second and enables the button once it
 * is. Withdrawing plays the vault animation. A second coroutine then flies four bag icons in turn
 * toward the gem icon on the credits button, shrinking each until it hides, and retrieves the gems
 * after the last. Disable stops both coroutines, pays out if the flight was cut short, and rewinds
 * the vault and bags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BankPopup : Popup
{
	private UILabel withdrawTimerLabel;
	private UILabel withdrawalInfoLabel;
	private Button withdrawalButton;
	private LocalizedObject withdrawalTitleLocalizedObject;
	/// <summary>
	/// True from OpenVault until the last bag has landed. Disable uses it to pay out a withdrawal
	/// whose bag flight was interrupted.
	/// </summary>
	private bool opening = false;
	
	List<OriginalTransform> bagOrigins = new List<OriginalTransform>();
	List<Transform> bags = new List<Transform>();
	Transform animationTargetBag;
	/// <summary>
	/// Overwritten in Initialize with the local position of the Target marker.
	/// </summary>
	Vector3 target = new Vector3(800f, 700f, -22f);

	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("DepositContent", cachedTransforms["PopupPanel"].FindChild("Content/DepositContent"));
		cachedTransforms.Add("WithdrawalContent", cachedTransforms["PopupPanel"].FindChild("Content/WithdrawalContent"));
		cachedTransforms.Add("BankWithdrawTimeLabel", cachedTransforms["WithdrawalContent"].FindChild("TimeContent/TimeLabel"));
		cachedTransforms.Add("Profit", cachedTransforms["WithdrawalContent"].FindChild("ProfitInfo/ProfitContent"));
		cachedTransforms.Add("BankWithdrawInfoLabel", cachedTransforms["Profit"].FindChild("Price"));		
		cachedTransforms.Add("WithdrawButton", cachedTransforms["WithdrawalContent"].FindChild("WithdrawButton"));
		cachedTransforms.Add("ContinueButton", cachedTransforms["WithdrawalContent"].FindChild("ContinueButton"));
		cachedTransforms.Add("WithdrawalInactive", cachedTransforms["WithdrawButton"].FindChild("BackgroundInactive"));		
		
		withdrawTimerLabel = cachedTransforms["BankWithdrawTimeLabel"].GetComponent<UILabel>();
		withdrawalInfoLabel = cachedTransforms["BankWithdrawInfoLabel"].GetComponent<UILabel>();
		withdrawalTitleLocalizedObject = cachedTransforms["WithdrawalContent"].FindChild("Text_Collect").GetComponent<LocalizedObject>();
		withdrawalButton = cachedTransforms["WithdrawButton"].GetComponent<Button>();

		cachedTransforms.Add("BankVault", cachedTransforms["WithdrawalContent"].FindChild("Vault/Object"));
		cachedTransforms.Add("Clock", cachedTransforms["WithdrawalContent"].FindChild("TimeContent/Icon"));
		cachedTransforms.Add("WithdrawalTimeContent", cachedTransforms["WithdrawalContent"].FindChild("TimeContent"));
		
		cachedTransforms.Add("Bag1", cachedTransforms["WithdrawalContent"].FindChild("BagIcon1"));
		cachedTransforms.Add("Bag2", cachedTransforms["WithdrawalContent"].FindChild("BagIcon2"));
		cachedTransforms.Add("Bag3", cachedTransforms["WithdrawalContent"].FindChild("BagIcon3"));
		cachedTransforms.Add("Bag4", cachedTransforms["WithdrawalContent"].FindChild("BagIcon4"));
		
		cachedTransforms.Add("Target", cachedTransforms["WithdrawalContent"].FindChild("Target"));
		
		// Bags are stored in the order BagIcon1 to BagIcon4, so the flight collects them in that
		// order and ResetBags can index both lists from 0 to 3.
		for(int i = 1; i <= 4; i++)
		{
			bags.Add(cachedTransforms["Bag" + i]);
			bagOrigins.Add(new OriginalTransform(cachedTransforms["Bag" + i], true));
		}
	}
	
	protected override void Initialize ()
	{
		base.Initialize ();

		// Target is moved to the world position of the gem icon on the credits button. Its local
		// position then becomes the point the bags fly to, measured in WithdrawalContent's local
		// space.
		cachedTransforms["Target"].position = Manager<MenuManager>.Instance.BaseObjects.CreditsButton.CachedTransform.FindChild("Content/Gems/Icon").position;
		target = cachedTransforms["Target"].localPosition;
		
		// Panels are found by name, BankOption1 for the first option and so on, so the
		// DepositContent children must match the option count.
		for(int i = 0; i < Manager<GameManager>.Instance.BankSystem.BankingOptions.Count; i ++)
		{
			string bankOptionName = "BankOption" + (i + 1);
			
			cachedTransforms.Add(bankOptionName, cachedTransforms["DepositContent"].FindChild(bankOptionName));
			cachedTransforms[bankOptionName].GetComponent<BankOption>().Initialize(Manager<GameManager>.Instance.BankSystem.BankingOptions[i]);
		}
	}
	
	public override void Enable()
	{
		base.Enable();
		
		cachedTransforms["DepositContent"].gameObject.SetActive(Manager<GameManager>.Instance.BankSystem.CanStore);
		cachedTransforms["WithdrawalContent"].gameObject.SetActive(!Manager<GameManager>.Instance.BankSystem.CanStore);
		
		if(!Manager<GameManager>.Instance.BankSystem.CanStore)
		{
			withdrawalInfoLabel.text = Manager<GameManager>.Instance.BankSystem.SelectedOption.Profit.ToString();
			cachedTransforms["Profit"].GetComponent<CenterContent>().Center();
			
			// Not withdrawable yet: the come-back text is shown with the button inactive and
			// polling starts. The countdown label is filled by the coroutine.
			if(!Manager<GameManager>.Instance.BankSystem.CanWithdraw)
			{
				withdrawalTitleLocalizedObject.UpdateLabel("COME_BACK_MESSAGE");
				SetWithdrawalButtonEnabled(false);
				
				StartCoroutine("UpdateBankInfo");
			}
			else
			{
				withdrawalTitleLocalizedObject.UpdateLabel("COLLECT_MESSAGE");
				withdrawTimerLabel.text = Manager<GameManager>.Instance.BankSystem.TimeRemaining;
				SetWithdrawalButtonEnabled(true);
			}
		}
		else
		{
			for(int i = 0; i < Manager<GameManager>.Instance.BankSystem.BankingOptions.Count; i ++)
			{
				string bankOptionName = "BankOption" + (i + 1);
				
				cachedTransforms[bankOptionName].GetComponent<BankOption>().UpdateOption();
			}
		}
	}
	
	/// <summary>
	/// Besides setting the button state, this always shows the withdraw button and hides the
	/// continue button, undoing the swap WithdrawGems makes.
	/// </summary>
	public void SetWithdrawalButtonEnabled(bool enabled)
	{
		withdrawalButton.UpdateState(enabled ? Button.States.Active : Button.States.Inactive);
		
		cachedTransforms["WithdrawButton"].gameObject.SetActive(true);
		cachedTransforms["ContinueButton"].gameObject.SetActive(false);
	}
	
	public override void Disable ()
	{
		StopCoroutine("UpdateBankInfo");
		StopCoroutine("OpenVaultCoroutine");
		
		// A withdrawal interrupted mid-flight is still paid out here. The flight coroutine clears
		// opening before its own RetrieveGems, so the gems are retrieved once.
		if(opening && !Manager<GameManager>.Instance.BankSystem.CanStore)
		{
			Manager<GameManager>.Instance.BankSystem.RetrieveGems();
			
			opening = false;
		}
		
		// Rewind followed by Sample poses the vault at the first frame of its animation at once,
		// closed for the next opening.
		cachedTransforms["BankVault"].GetComponent<Animation>().Rewind();
		cachedTransforms["BankVault"].GetComponent<Animation>().Sample();
		
		// After the popup is disabled, the current menu is used as a DialogMenu: its dialog is set
		// to the bank type and its current line is shown again.
		base.Disable();
		
		(Manager<MenuManager>.Instance.Menus.Current as DialogMenu).Dialog.SetDialog(Dialog.DialogTypes.Bank);
		(Manager<MenuManager>.Instance.Menus.Current as DialogMenu).UpdateDialog((Manager<MenuManager>.Instance.Menus.Current as DialogMenu).Dialog.CurrentLine);
		
		ResetBags();
	}
	
	IEnumerator UpdateBankInfo()
	{
		CenterContent timeContent = cachedTransforms["WithdrawalTimeContent"].GetComponent<CenterContent>();
		
		// Loops until the bank can store again or until withdrawal becomes allowed, refreshing the
		// countdown every 0.5 s while a time event exists.
		while(!Manager<GameManager>.Instance.BankSystem.CanStore)
		{
			if(Manager<GameManager>.Instance.BankSystem.CanWithdraw)
			{
				withdrawalTitleLocalizedObject.UpdateLabel("COLLECT_MESSAGE");
				SetWithdrawalButtonEnabled(true);
				
				yield break;
			}
		
			if(Manager<GameManager>.Instance.BankSystem.TimeEvent != null)
			{
				withdrawTimerLabel.text = Manager<GameManager>.Instance.BankSystem.TimeRemaining;
				timeContent.Center();
			}
			
			yield return new WaitForSeconds(0.5f);
		}
		
		yield break;
	}
	
	public void OpenVault()
	{
		cachedTransforms["BankVault"].GetComponent<Animation>().Play();
		SetWithdrawalButtonEnabled(false);
		
		StartCoroutine("OpenVaultCoroutine");
		
		opening = true;
	}
	
	IEnumerator OpenVaultCoroutine()
	{
		// Starts the bag flight half a second before the vault's open clip ends.
		yield return new WaitForSeconds(cachedTransforms["BankVault"].GetComponent<Animation>()["open"].length - 0.5f);
		
		animationTargetBag = bags[0];
		
		animationTargetBag.FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = true;

		yield return new WaitForSeconds(0.2f);
		
		float distanceToTarget = (animationTargetBag.localPosition - target).sqrMagnitude;
		
		while (opening)
		{
			UpdateBag(animationTargetBag, distanceToTarget);
			
			// UpdateBag shrinks a bag toward 99, so a scale below 100 means it has arrived. The
			// next bag is the first one, in list order, still above 100.
			if(animationTargetBag.localScale.y < 100f)
			{	
				animationTargetBag.gameObject.SetActive(false);
				
				animationTargetBag.FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = false;
				
				animationTargetBag = bags.Find(t => t.localScale.y > 100f);

				if(animationTargetBag != null)
				{
				   animationTargetBag.FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = true;

				   yield return new WaitForSeconds(0.2f);
				}
				else
				{
					// No bag is left, so the flight is over. Opening is cleared before the gems
					// are retrieved, which keeps Disable from paying a second time.
					opening = false;
					Manager<GameManager>.Instance.BankSystem.RetrieveGems();
					
					yield break;
				}
			}
			
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Only acts when withdrawal is allowed. The button swap comes after OpenVault because
	/// OpenVault's SetWithdrawalButtonEnabled call shows the withdraw button again.
	/// </summary>
	public void WithdrawGems()
	{		
		if(Manager<GameManager>.Instance.BankSystem.CanWithdraw)
		{
			OpenVault();
			
			cachedTransforms["WithdrawButton"].gameObject.SetActive(false);
			cachedTransforms["ContinueButton"].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Restores each bag's snapshot, shows it and stops its sparkle, so the next withdrawal starts
	/// from the original layout.
	/// </summary>
	private void ResetBags()
	{
		for(int i = 0; i < 4; i++)
		{
			bagOrigins[i].RestoreLocal(bags[i]);
			bags[i].gameObject.SetActive(true);
			bags[i].FindChild("GUISparkle").GetComponent<ParticleEmitter>().emit = false;
		}
	}
	
	/// <summary>
	/// Moves the bag one SmoothDamp step toward target, starting from zero velocity on every call.
	/// Once the squared distance is under 150000, scale becomes 99 + distance / 150000 * 530, with
	/// x negated. At 75000 that gives 364. It falls below 100 only under about 283, after which the
	/// bag is no longer rescaled.
	/// </summary>
	void UpdateBag (Transform bag, float startDistance)
	{
		Vector3 velocity = Vector3.zero;
		
		bag.localPosition = Vector3.SmoothDamp(bag.localPosition, target, ref velocity, 0.075f);
		
		float distance = (bag.localPosition - target).sqrMagnitude;
		
		if(distance < 150000f)
		{
			if(bag.localScale.y > 100f)
			{
				Vector3 scale = bag.localScale;
				float finalScale = 99f + distance / 150000f * 530f;
				scale.x = -finalScale;
				scale.y = finalScale;
				scale.z = finalScale;
				
				bag.localScale = scale;
			}
		}
	}
}
