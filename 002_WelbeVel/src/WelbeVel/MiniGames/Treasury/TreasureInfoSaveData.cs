/*
 * Serializable save record for one chest, holding its unlock flag, value, chest type ID, remaining
 * time, slot flag and notification ID.
 */
namespace WelbeVel.MiniGames.Treasury{
	[System.Serializable]
	public class TreasureInfoSaveData {

		public bool Unlocking = false;
		public int Value = 0;
		public string TreasureChestId = "Normal";
		public long RemainingTime = -1;
		public bool SlotOnly = true;
		public int PushNotificationId = -1;
	}
}
