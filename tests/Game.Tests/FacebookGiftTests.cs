using UnityEngine;
using Xunit;

/// <summary>
/// Facebook gifts (job 53), with nobody logged in to Facebook.
/// </summary>
public class FacebookGiftTests : EconomyTest
{
	[Fact]
	public void SendGifts()
	{
		StartOwned();
		Play();
		PlayIntro();
		Continue();
		FacebookSendGiftsPopup popup = Until<FacebookSendGiftsPopup>();
		Assert.True(popup.transform.Find("Anchor_Top/PopupPanel/Content/ConnectWithFacebook").gameObject.activeSelf);
		popup.HandleRequest();
		Assert.Same(popup, CurrentPopup);
		popup.Login();
		Assert.Contains(FB.Requests, r => r.StartsWith("Login"));
		popup.Close();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
	}
}
