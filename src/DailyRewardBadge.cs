/*
 * Fills in one day's badge in the daily reward sequence. Each badge is drawn as past, today,
 * upcoming or a big reward, based on where its day falls against the count of days already
 * claimed. InitializeBase must run first, because UpdateBadge reads the child transforms it
 * caches. UpdateBadge then picks the day label and reward art, and routes that art through the
 * AddReward overloads into the base UpdateBadge overloads. Those overloads also mirror today's
 * reward into the shared DailyRewardIcon. For today's unlock-theme reward, it also sets state on
 * two popups and queues a story notification.
 */
using UnityEngine;

public class DailyRewardBadge : RewardBadge
{
		/// <summary>
		/// Set on each UpdateBadge call; the overrides at the end forward to it only while isToday
		/// holds.
		/// </summary>
		private DailyRewardIcon dailyRewardIcon;
		private DailyRewardData dailyRewardData;
		/// <summary>
		/// At most one of these three flags is true, since each compares the day against a
		/// different value.
		/// </summary>
		private bool isHistory;
		private bool isToday;
		private bool isTomorrow;

		public DailyRewardBadge ()
		{
		}

		public DailyRewardData DailyRewardData {
				get {
						return dailyRewardData;
				}
		}

		public bool IsToday {
				get {
						return isToday;
				}
		}

		public override void InitializeBase ()
		{
				base.InitializeBase ();
				// Caches the content children under the keys UpdateBadge and AddReward look up;
				// any missing child surfaces later as a null reference.
				cachedTransforms.Add ("History", CachedTransform.FindChild ("Content/History"));
				cachedTransforms.Add ("Today", CachedTransform.FindChild ("Content/Today"));
				cachedTransforms.Add ("DayBanner", CachedTransform.FindChild ("Content/DayBanner"));
				cachedTransforms.Add ("Selected", CachedTransform.FindChild ("Content/Selected"));
				cachedTransforms.Add ("SurpriseIcon", CachedTransform.FindChild ("Content/SurpriseIcon"));
				cachedTransforms.Add ("BigReward", CachedTransform.FindChild ("Content/BigReward"));
				cachedTransforms.Add ("Themepack", CachedTransform.FindChild ("Content/Themepack"));
				cachedTransforms.Add ("Theme", CachedTransform.FindChild ("Content/Theme"));

				Enable ();
		}

		public void UpdateBadge (DailyRewardData _dailyRewardData, int _day, DailyRewardIcon _dailyRewardIcon)
		{
				dailyRewardData = _dailyRewardData;
				dailyRewardIcon = _dailyRewardIcon;
				// With NumberOfSequencedDays = 3, days 0 to 2 are history, day 3 is today and day
				// 4 is tomorrow; later days set none of the flags.
				isHistory = _day < Manager<DailyRewardManager>.Instance.NumberOfSequencedDays;
				isToday = _day == Manager<DailyRewardManager>.Instance.NumberOfSequencedDays;
				isTomorrow = _day == Manager<DailyRewardManager>.Instance.NumberOfSequencedDays + 1;
				cachedTransforms ["History"].gameObject.SetActive (isHistory);
				cachedTransforms ["Today"].gameObject.SetActive (isToday);
				cachedTransforms ["DayBanner"].gameObject.SetActive (!isHistory && !isToday);

				// Past days never count as big rewards, so a claimed big reward keeps the plain
				// history look.
				bool isBigReward = !isHistory && dailyRewardData != null && dailyRewardData.IsBigReward;
				bool isUnlockTheme = isBigReward ? dailyRewardData.Type == DailyRewardData.RewardTypes.UnlockTheme : false;
				LocalizedObject day = isHistory ? cachedTransforms ["History"].FindChild ("Day").GetComponent<LocalizedObject> () : cachedTransforms ["DayBanner"].FindChild ("Day").GetComponent<LocalizedObject> ();
				// Key precedence is UNLOCK_PACK, then BIG_REWARD, then TOMORROW, then DAY, and the
				// day passed is one-based, so zero-based day 3 goes in as 4.
				day.UpdateLabel (isBigReward ? isUnlockTheme ? "UNLOCK_PACK" : "BIG_REWARD" : isTomorrow ? "TOMORROW" : "DAY", _day + 1);

				if (dailyRewardData != null) {
						cachedTransforms ["Selected"].gameObject.SetActive (isToday);

						if (dailyRewardData.IsBigReward && dailyRewardData.Type == DailyRewardData.RewardTypes.UnlockTheme) {
								cachedTransforms ["Theme"].gameObject.SetActive (true);
								// Shows the theme name in upper case and colours it with the
								// ThemeColor of the theme event whose Theme matches.
								cachedTransforms ["Theme"].gameObject.GetComponent<LocalizedObject> ().UpdateLabel (dailyRewardData.Theme.ToString ().ToUpper ());
								cachedTransforms ["Theme"].gameObject.GetComponent<UILabel> ().color = Manager<ThemeEventManager>.Instance.Events.Find (t => t.Theme == dailyRewardData.Theme).ThemeColor;

								// Runs on every refresh of today's badge: it flags the daily
								// reward popup, hands the theme to the unlocked popup and queues
								// an Unlock story notification.
								if (isToday) {
										((DailyRewardPopup)Manager<MenuManager>.Instance.Get<Popup> ("DailyRewardPopup")).UnlockedTheme = true;
										((ThemeUnlockedPopup)Manager<MenuManager>.Instance.Get<Popup> ("ThemeUnlockedPopup")).Theme = dailyRewardData.Theme;
										Manager<NotificationManager>.Instance.AddStoryNotification (StoryNotification.NotificationType.Unlock, dailyRewardData.Theme);
								}
						}
						
						// Only past days, today and unlock-theme big rewards reveal their
						// contents; other days keep whatever SurpriseIcon state they already have,
						// because AddReward is the only place it is hidden.
						if (isHistory || isToday || (dailyRewardData.IsBigReward && dailyRewardData.Type == DailyRewardData.RewardTypes.UnlockTheme))
								AddReward (dailyRewardData);

						// Today's badge is enlarged to 1.1 so it stands out from its neighbours.
						if (isToday)
								CachedTransform.localScale = new Vector3 (1.1f, 1.1f, 1.1f);
				}

				// Runs after AddReward, so the type-specific icon updates from the overrides come
				// first and this data-level update comes last.
				if (isToday)
						dailyRewardIcon.UpdateIcon (dailyRewardData);
		}

		/// <summary>
		/// Reward types other than Reward and UnlockTheme draw nothing, yet SurpriseIcon is still
		/// hidden.
		/// </summary>
		private void AddReward (DailyRewardData dailyRewardData)
		{
				switch (dailyRewardData.Type) {
				case DailyRewardData.RewardTypes.Reward:
						AddReward (dailyRewardData.Reward);
						break;
				case DailyRewardData.RewardTypes.UnlockTheme:
						AddReward (dailyRewardData.Theme);
						break;
				}

				cachedTransforms ["SurpriseIcon"].gameObject.SetActive (false);
		}

		/// <summary>
		/// Shows only one reward, chosen in this order: XP if positive, then gems (processed
		/// amount), pearls, speed-ups, and finally the first rewarded item with its stack count.
		/// Nothing happens when HasReward is false.
		/// </summary>
		private void AddReward (Reward reward)
		{
				if (reward.HasReward) {
						if (reward.XPReward.IsPositive ())
								UpdateBadge (reward.XPReward);
						else if (reward.GemRewardExists)
								UpdateBadge (Currency.Types.Gems, reward.GemRewardProcessed);
						else if (reward.PearlRewardExists)
								UpdateBadge (Currency.Types.Pearls, reward.PearlReward);
						else if (reward.SpeedUpRewardExists)
								UpdateBadge (Currency.Types.SpeedUps, reward.SpeedUpReward);
						else
								UpdateBadge (Manager<GameManager>.Instance.ItemSystem.Resources.Objects [reward.RewardedItems.First ().ID].Component, reward.RewardedItems.First ().Stacks);
				}
		}

		/// <summary>
		/// Hides the currency, item and XP views and instead places a fresh instance of the theme's
		/// pack prefab under the Themepack holder.
		/// </summary>
		private void AddReward (ItemInformationData.Themes theme)
		{
				cachedTransforms ["Currency"].gameObject.SetActive (false);
				cachedTransforms ["Item"].gameObject.SetActive (false);
				cachedTransforms ["XP"].gameObject.SetActive (false);
				cachedTransforms ["Themepack"].gameObject.SetActive (true);
				// A new instance is made on each call, and earlier instances under Themepack are
				// not removed here.
				Transform themepackTransform = (UnityEngine.Object.Instantiate (Manager<ThemeEventManager>.Instance.GetEvent (theme).ThemePackPrefab) as GameObject).transform;
				themepackTransform.parent = cachedTransforms ["Themepack"];
				themepackTransform.ResetLocal ();
				SetLayer (themepackTransform.gameObject);
		}

		/// <summary>
		/// These three overrides draw the base badge first, then copy the same reward into the icon
		/// only for today's badge.
		/// </summary>
		public override void UpdateBadge (Currency.Types currencyType, int amount)
		{
				base.UpdateBadge (currencyType, amount);

				if (isToday)
						dailyRewardIcon.UpdateIcon (currencyType, amount);
		}

		public override void UpdateBadge (int xp)
		{
				base.UpdateBadge (xp);

				if (isToday)
						dailyRewardIcon.UpdateIcon (xp);
		}

		public override void UpdateBadge (Item _item, int _amount = 1, bool _rewarded = true)
		{
				base.UpdateBadge (_item, _amount, _rewarded);

				if (isToday)
						dailyRewardIcon.UpdateIcon (_item, _amount);
		}
}
