/*
 * A component whose Start method has an empty body, so it does nothing.
 */
using UnityEngine;

namespace WelbeVel.MoreGames
{
	public class VerticalLayoutGroupCustom : MonoBehaviour
	{
		private void Start()
		{
			
		}
	}
}
