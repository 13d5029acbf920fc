/*
 * A value type for one promoted app's banner: ids, names, links, image URLs, messages and button
 * colors. As a struct it is copied on assignment. Its default has null strings, AdID 0, IsFeatured
 * false and transparent black colors.
 */
using UnityEngine;

namespace WelbeVel.MoreGames
{
	public struct AdBannerData
	{
		public string BundleID;

		public string Name;

		public string MarketLink;

		public string IconURL;

		public string ImageURL;

		public int AdID;

		public bool IsFeatured;

		public string InstallMessage;

		public Color ButtonColor;

		public Color ButtonTextColor;

		public string UpdateMessage;
	}
}
