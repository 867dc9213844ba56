/*
 * Shows a redeemed voucher's rewards. On close it reopens the popup stored in Popups.Previous, if
 * there is one, instead of closing normally.
 */
using UnityEngine;

public class VoucherRedeemedPopup : RewardPopup
{
  private Voucher voucher;

  public Voucher Voucher
  {
    set
    {
      voucher = value;
    }
  }

  public override void Enable()
  {
    base.Enable();
    UpdateRewards(voucher.GetReward(), true);
  }

  public override void Close()
  {
    if ((Object) Manager<MenuManager>.Instance.Popups.Previous != (Object) null)
    {
      // Reopens the previous popup by its type name, then clears Previous so that a later close
      // does not return there again.
      Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show, false);
      Manager<MenuManager>.Instance.Popups.Previous = (Popup) null;
    }
    else
      base.Close();
  }
}
