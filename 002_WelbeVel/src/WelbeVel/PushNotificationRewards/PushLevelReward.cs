/*
 * Implements a push-notification reward that raises the account level. It supplies a localized
 * name and a "+N" display value, and its claim step applies the level gain, updates stats and
 * quests, and saves preferences.
 */
using System;
using UnityEngine;

using I2.Loc;

namespace WelbeVel.PushNotificationRewards
{
	public class PushLevelReward : PushReward
	{
		public override string Key{ get { return "lvl";} }
		public override Sprite Icon{ get { return _icon;} }
		public override float ImageScale{ get { return 0.5f; } }

		[SerializeField]
		protected Sprite _icon;

		[SerializeField]
		[TermsPopup]
		protected string _name = "NotificationLog/LevelReward";

		public override string GetName (string key, string value)
		{
			return ScriptLocalization.Get (_name);
		}

		public override string GetValue (string key, string value)
		{
			int val = 0;
			// Text that does not parse as an integer yields an empty string; for example "5" is
			// shown as "+5".
			if(int.TryParse (value, out val))
			{
				return "+" + val;
			}

			return string.Empty;
		}

		public override void ClaimReward (Vector3 UILocation, string value, string key = "", Action onComplete = null)
		{
			int val = 0;

			// A zero or unparsable value falls back to a fixed gain of 10; otherwise the absolute
			// value is added, so "-3" adds 3 levels.
			if(int.TryParse (value, out val) && Mathf.Abs (val) != 0)
			{
				Account.Instance.Level += Mathf.Abs(val);
			} else
			{
				Account.Instance.Level += 10;
			}

			HeaderUI.UpdateLevel (Account.Instance.Level + 1);

		    WelbeVel.SocialPlatforms.PlayerStatsManager.Instance.IncrementStat (PlayerStatsUpdater.Leveled_Up, val);
		    WelbeVel.SocialPlatforms.SocialStatsManager.Instance.IncrementCollection (PlayerStatsUpdater.Leveled_Up, val);

			Quests.QuestManager.CheckMainQuest();
			Quests.QuestManager.CheckStoryQuest();

			SecurePlayerPrefs.Save();

			if (onComplete != null)
				onComplete ();
		}
	}
}
