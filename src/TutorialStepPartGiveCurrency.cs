/*
 * Tutorial step part that, when executed, passes the configured Amount to the Set method of one
 * player currency counter chosen by CurrencyType, then runs the base step logic.
 */
using UnityEngine;

public class TutorialStepPartGiveCurrency : TutorialStepExecutePart
{
	[SerializeField]
	private Currency.Types currencyType;

	[SerializeField]
	private int amount;

	public Currency.Types CurrencyType
	{
		get { return currencyType; }
		set { currencyType = value; }
	}

	public int Amount
	{
		get { return amount; }
		set { amount = value; }
	}

	public override void Execute(bool priority)
	{
		// Types other than Gems, Pearls and SpeedUps match no case and leave the player's currency
		// untouched.
		switch (CurrencyType)
		{
			case Currency.Types.Gems:
				Manager<DataManager>.Instance.PlayerData.Currency.Gems.Set(Amount);
				break;
			case Currency.Types.Pearls:
				Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Set(Amount);
				break;
			case Currency.Types.SpeedUps:
				Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Set(Amount);
				break;
		}
		base.Execute(priority);
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
}
