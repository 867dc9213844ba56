/*
 * Shows one-shot feedback popups and runs a follow-up action chosen by the current MessageTypes
 * value. UpdateMessage stores the type and uses its enum name as the localization key. Continue
 * and Close later read that stored type, so UpdateMessage must run before them. Continue calls the
 * base first and then opens or focuses another popup for a few types. Close handles its one
 * special case before calling the base.
 */
using UnityEngine;

public class FeedbackMessage : Message {
	public enum MessageTypes {
		ItemBought,
		InventoryFull,
		SiloFull,
		NotEnoughGems,
		NotEnoughPearls,
		NotEnoughSpeedUps,
		PurchaseSuccessfulGems,
		PurchaseSuccessfulPearls,
		PurchaseFailed,
        About,
		FirstiOSNotification,
		SecondiOSNotification,
		iOSAnalyticsInformation,
		AlreadyBoughtClothing,
		FirstTimeNoStamina,
		FirstTimeNoWater,
		NoConnection,
		NoDropLocation,
		VoucherInactive,
		VoucherExpired,
		VoucherRedeemed,
		VoucherNotFound,
		VoucherIncomplete,
        Shared,
        FBRequestReceived,
		SpeedUpsLimitReached,
		ItemTransferred,
		AlreadyBoughtEquipment,
		SendGiftSuccessful,
		SendGiftFailed,
        ItemTransferredForQuest,
		IrcConnectionError,
		IrcChannelError,
        IrcChannelFull,
        IrcNicknameError,
        InviteFriendsSingle,
        InviteFriendsMultiple,
        InviteFriendsOverflow,
        InviteFriendsNoFriends,
        FacebookSendNoFriends,
		Controls,
		NotEnoughGemsPremium,
		BecomeVIPPlatypus,
		DownloadPlatypusDLC
	}

	private MessageTypes messageType = MessageTypes.InventoryFull;

	public override void InitializeBase() {
		base.InitializeBase();
		
		// Assumes cachedTransforms holds a PopupPanel entry once the base call has run.
		buttonLabel = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<UILabel>();
		buttonLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<LocalizedObject>();
	}

    public void UpdateMessage(MessageTypes _messageType, params object[] objects) {
        messageType = _messageType;
        // The key is the enum name, e.g. MessageTypes.SiloFull gives SiloFull.
        string label = messageType.ToString();
        switch (messageType) {
		case MessageTypes.SiloFull:
        case MessageTypes.PurchaseSuccessfulGems:
        	case MessageTypes.PurchaseSuccessfulPearls:
		case MessageTypes.About:
        case MessageTypes.InviteFriendsSingle:
        case MessageTypes.InviteFriendsMultiple:
        case MessageTypes.InviteFriendsOverflow:
		case MessageTypes.FirstTimeNoStamina:
		case MessageTypes.FirstTimeNoWater:
			// These types take title, message and button text from the same key, and only the
			// message receives the format arguments.
			UpdateLocalizedTitle(label);
			UpdateLocalizedMessage(label, objects);
			UpdateLocalizedButton(label);
			break;		
		default:
			// All other types pass only the key, so any objects supplied for them are not used
			// here.
			UpdateMessage(label);
			break;
        }
    }

    public override void Continue() {
        base.Continue();

        switch (messageType) {
		case MessageTypes.SiloFull:
			((ResourcePopup)Manager<MenuManager>.Instance.Get<Popup>("ResourcePopup")).Silo = Manager<GameManager>.Instance.StructureSystem.Objects.Find((s) => s.Data.Type == StructureData.Types.Silo);
			Manager<MenuManager>.Instance.Set<Popup>("ResourcePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			break;
		case MessageTypes.NotEnoughGems:
		case MessageTypes.NotEnoughPearls:
			((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).FocusCurrency();
			break;
		case MessageTypes.NotEnoughSpeedUps:
			Manager<FacebookManager>.Instance.AskForSpeedUps();
			break;
        case MessageTypes.FacebookSendNoFriends:
            // Without a ready game, Continue does nothing more for this type.
            if (Manager<GameManager>.Instance.GameIsReady) {
                ((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(false);
                Manager<MenuManager>.Instance.Set<Popup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
            }
            break;
        }
    }

    public override void Close() {
        switch (messageType) {
        case MessageTypes.FacebookSendNoFriends:
            // Closing this message reopens the invite popup just as Continue does; if the game is
            // not ready, it closes the current popup instead when one is assigned.
            if (Manager<GameManager>.Instance.GameIsReady) {
                ((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(false);
                Manager<MenuManager>.Instance.Set<Popup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
            } else if(Manager<MenuManager>.Instance.Popups.Assigned) {
                Manager<MenuManager>.Instance.Popups.Current.Close();
            }
            break;
        }

		// Unlike Continue, the base call comes after the type-specific step.
		base.Close();
    }
}
