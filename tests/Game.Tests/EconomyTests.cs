using UnityEngine;
using Xunit;

/// <summary>
/// Vouchers (job 61).
/// </summary>
public class VoucherTests : GameTest
{
	[Fact]
	public void RedeemAsksTheServerWhichKnowsNoCode()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		InventoryPopup popup = Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup");
		popup.TabButtons[InventoryPopup.TabPaths.VouchersTab].SelectTab();
		VouchersTab tab = (VouchersTab)popup.SelectedTab;
		tab.GetComponentInChildren<UIInput>().value = "wxyz9876";
		tab.Redeem();
		RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is FeedbackMessage);
		Assert.Contains("redeem_voucher", server.Requests);
	}
}
