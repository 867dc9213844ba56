using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook gifts (job 53), with nobody logged in to Facebook.
/// </summary>
public class FacebookGiftTests : EconomyTest
{
	private static int AppRequestFetches
	{
		get { return FB.Requests.Count(r => r.EndsWith("/me/apprequests")); }
	}

	[Fact]
	public void SendGifts_TheSessionsGiftWaitsForALoginThatFacebookCancels()
	{
		StartOwned();
		Play();
		PlayIntro();
		int fetches = AppRequestFetches;
		Continue();
		FacebookSendGiftsPopup popup = Until<FacebookSendGiftsPopup>();
		Transform content = popup.transform.Find("Anchor_Top/PopupPanel/Content");
		Assert.True(content.Find("ConnectWithFacebook").gameObject.activeSelf);
		Assert.Equal("x " + Manager<FacebookManager>.Instance.SendGifts.TargetAmount, content.Find("Amount").GetComponent<UILabel>().text);
		popup.HandleRequest();
		Assert.Same(popup, CurrentPopup);
		popup.Login();
		Assert.StartsWith("Login", FB.Requests.Last());
		Assert.False(Manager<FacebookManager>.Instance.IsLoggedIn);
		popup.Close();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
		Host.Run(100);

		Assert.False(Manager<FacebookManager>.Instance.SendGifts.IsSent);
		Assert.Equal(fetches, AppRequestFetches);
	}

	[Fact]
	public void GiftButton_TheCataloguesItemWaitsForALogin()
	{
		StartOwned();
		Play();
		PlayIntro();
		Transform catalogue = OpenTab(InventoryPopup.TabPaths.CatalogueTab).SelectedTab.transform;
		Host.Run(3);
		catalogue.Find("Content/Anchor_TopRight/GiftButton").GetComponent<GiftButton>().HandleRequest();
		FacebookSendGiftPopup popup = (FacebookSendGiftPopup)CurrentPopup;
		Assert.True(popup.transform.Find("Anchor_Top/PopupPanel/Content/ConnectWithFacebook").gameObject.activeSelf);
		popup.HandleRequest();
		popup.Close();

		Assert.IsType<InventoryPopup>(CurrentPopup);
		Assert.Equal(12, Gems.Amount);
	}
}
