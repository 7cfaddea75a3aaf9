/*
 * Destroys its game object when a main-menu state notification reports any state listed in
 * MenuStatesToRemoveItOn. An empty list means the object is never removed.
 */
using System.Collections.Generic;
using Welsaro.Core;
using UnityEngine;

namespace LANNETRA
{
	/// <summary>
	/// Destroys <see cref="GameObject"/> when the main menu enters a state specified via <see cref="RemoveInMenuState.MenuStatesToRemoveItOn"/>.
	/// </summary>
	[AddComponentMenu("LANNETRA/Remove in menu state")]
	public class RemoveInMenuState : MonoBehaviour
	{
		private void Awake()
		{
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, this.OnMenuStateChanged);
		}

		private void OnMenuStateChanged(object newState)
		{
			// The payload is a boxed int, so it is unboxed to int before the cast to the enum.
			MenuState menuState = (MenuState)((int)newState);
			for (int i = 0; i < this.MenuStatesToRemoveItOn.Count; i++)
			{
				if (menuState == this.MenuStatesToRemoveItOn[i])
				{
					Destroy(this.gameObject);
					// Stops at the first match so Destroy is requested once; the object itself
					// goes at the end of the frame.
					break;
				}
			}
		}

		private void OnDestroy()
		{
			// Unsubscribes so the notification manager no longer calls a handler on a destroyed
			// object.
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, this.OnMenuStateChanged);
		}

		[Tooltip("Menu states entering which this game object shall be removed at start")]
		public List<MenuState> MenuStatesToRemoveItOn = new List<MenuState>();
	}
}
