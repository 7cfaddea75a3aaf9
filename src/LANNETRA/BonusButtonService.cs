namespace LANNETRA
{
	using System;
	using System.Linq;

	/// <summary>
	/// Picks the bonus the debriefing offers, at most one a round, when the round ends. Rounds
	/// take turns: the free gift, then the rewarded ad, then the lottery, and round again. The ad's
	/// turn offers nothing when no ad is ready, the lottery's when the player cannot pay for it or
	/// no ball is left to win.
	/// </summary>
	public static class BonusButtonService
	{
		/// <summary>
		/// The gems the lottery buttons are set to cost.
		/// </summary>
		private const int LotteryCost = 100;

		private static int round;

		public static event Action ShowButtonLotteryAfterButtonAd;

		public static bool IsAdRun { get; private set; }

		public static bool IsLotteryRun { get; private set; }

		public static bool IsGiftRun { get; private set; }

		public static void ChooseBonus()
		{
			int turn = round++ % 3;
			IsGiftRun = turn == 0;
			IsAdRun = turn == 1 && AdService.IsIncentivizedAdReady;
			IsLotteryRun = turn == 2 && CanRunLottery();
		}

		/// <summary>
		/// The ad flow is over; the lottery button of the screen it was on shows again when the
		/// lottery can now be paid and a ball is left to win.
		/// </summary>
		public static void BonusButtonAdFinished()
		{
			if (ShowButtonLotteryAfterButtonAd != null && CanRunLottery())
			{
				ShowButtonLotteryAfterButtonAd();
			}
		}

		private static bool CanRunLottery()
		{
			return GameManager.Instance.CanBuyItemForGems(LotteryCost)
				&& StoreItemElement.UnlockableItems.Any(item => !item.ExcludeFromLottery);
		}
	}
}
