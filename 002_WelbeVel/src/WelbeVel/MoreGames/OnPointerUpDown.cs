/*
 * Relays pointer press and release on this object to two UnityEvents set in the Inspector,
 * skipping either one when it is null.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace WelbeVel.MoreGames
{
	public class OnPointerUpDown : MonoBehaviour,IPointerDownHandler, IPointerUpHandler 
	{
		public UnityEvent PointerDownEvent;
		public UnityEvent PointerUpEvent;

		public void OnPointerDown(PointerEventData eventData)
		{
			if (PointerDownEvent != null)
			{
				PointerDownEvent.Invoke();
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (PointerUpEvent != null)
			{
				PointerUpEvent.Invoke();
			}
		}

	}
}
