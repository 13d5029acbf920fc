/*
 * Analytics event kinds with None at 0. Inserting a member shifts every later value, which matters
 * if the values are stored as numbers.
 */
namespace WelbeVel.Analytics
{
	public enum AnalyticsEventType
	{
		None,
		LevelUp,
		EarnCurrency,
		SpendCurrency,
		RewardVideo,
		TutorialBegin,
		TutorialComplete,
		DailySpin,
		NewGame,
		ContinueGame,
		PresentOffer,
		TutorialSkip,
		RepairShip,
		DailyLogin,
		TravellingMerchantPurchase,
		Purchase,
		Endless
	}
}
