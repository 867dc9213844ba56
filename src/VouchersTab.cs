/*
 * Voucher entry tab. Redeem checks the typed code's length against VoucherManager, then either
 * shows a progress message and starts the redemption coroutine on VoucherManager, or shows an
 * incomplete-code message.
 */
using UnityEngine;

public class VouchersTab : Tab
{
  private UIInput codeInput;

  public override void InitializeBase()
  {
    base.InitializeBase();
    codeInput = CachedTransform.FindChild("CodeInput").GetComponent<UIInput>();
  }

  public override void Show()
  {
    base.Show();
  }

  public void Redeem()
  {
    codeInput.isSelected = false;
    // The label's text must have exactly NumberOfCodeCharacters; any shorter or longer entry gets
    // the incomplete-code feedback instead.
    if (codeInput.label.text.Length == Manager<VoucherManager>.Instance.NumberOfCodeCharacters)
    {
      ((ProgressMessage) Manager<MenuManager>.Instance.Get<Message>(nameof (ProgressMessage))).UpdateMessage(ProgressMessage.MessageTypes.RedeemingVoucher, new object[0]);
      Manager<MenuManager>.Instance.Set<Message>(nameof(ProgressMessage), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
      // The code is upper-cased before it is sent, so lowercase input is treated the same as
      // uppercase.
      Manager<VoucherManager>.Instance.StartCoroutine(Manager<VoucherManager>.Instance.RedeemVoucher(codeInput.label.text.ToUpper()));
    }
    else
    {
      ((FeedbackMessage) Manager<MenuManager>.Instance.Get<Message>(nameof (FeedbackMessage))).UpdateMessage(FeedbackMessage.MessageTypes.VoucherIncomplete);
      Manager<MenuManager>.Instance.Set<Message>(nameof(FeedbackMessage), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }
  }

  public override void Clear()
  {
    // Empties the input by resetting its value.
    codeInput.value = string.Empty;
  }
}
