/*
 * Shows the player's gem and pearl counts and opens the currency view. When the build profile has
 * pearls switched off, the pearl display is hidden and buying credits does nothing.
 */
using UnityEngine;

public class CreditsButton : UIObject 
{
    #region Variables (private)

    private UILabel gems;
	private UILabel pearls;

	#endregion


	#region UIElement Functions

	public override void InitializeBase()
	{
		base.InitializeBase();

		gems = CachedTransform.FindChild("Content/Gems/Count").GetComponent<UILabel>();
		pearls = CachedTransform.FindChild("Content/Pearls/Count").GetComponent<UILabel>();

        // Without pearls, the background moves to y = 50 and the pearl count and plus sign are
        // hidden.
        if (!BuildProfile.Instance.PearlsActive)
        {
            this.CachedTransform.FindChild("Background").localPosition = new Vector3(0, 50, 0);
            CachedTransform.FindChild("Content/Pearls").gameObject.SetActive(false);
            CachedTransform.FindChild("Content/Plus").gameObject.SetActive(false);
        }
	}

	public void UpdateCredits()
	{
        // Reads both amounts fresh on each call; nothing is cached between calls.
        gems.text = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount.ToString();
		pearls.text = Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount.ToString();
	}

	public void BuyCredits()
	{
        if (BuildProfile.Instance.PearlsActive)
        {
            // The tutorial condition is checked before the currency view is focused.
            Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenCredits);

            Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").FocusCurrency();
        }
	}

	#endregion
}
