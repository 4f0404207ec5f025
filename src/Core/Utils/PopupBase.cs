using UnityEngine;
using UI;
using Core.Audio;
using Core.Events;

namespace Core.Utils
{
	public class PopupBase : RequestBaseBehaviour
	{
		private static int s_popupsActive = 0;
		private static bool s_popupPending = false;
		public static void LogPendingPopup () { s_popupPending = true; }

		private const string ANIM_INTRO = "Intro";
		private const string ANIM_OUTRO = "Outro";
		private const string AUDIO_CLOSE = "BUTTON_BACK";

		protected System.Action<int> m_callback;

		////////////////////////////////////////////////////////////////////////
		//
		// POPUPS STATIC METHODS

		public static bool IsTherePopupActive() { return s_popupsActive > 0 || s_popupPending; }
		public static int NumPopupsActive() { return s_popupsActive; }

		// Open popups, oldest first; the back button closes the last one.
		private static System.Collections.Generic.List<PopupBase> s_openPopups = new System.Collections.Generic.List<PopupBase>();

		/// <summary>
		/// Loads the popup prefab at path, puts a copy on the screen canvas, counts it active,
		/// hands it the callback, subscribes it to the back button and plays its intro.
		/// </summary>
		public static T ShowPopup<T>( string path, System.Action<int> callback = null ) where T : PopupBase
		{
			GameObject prefab = Resources.Load<GameObject>( path );
			if ( prefab == null )
			{
				Debug.LogError( "PopupBase: no popup prefab at " + path );
				return null;
			}

			Canvas canvas = MonoSingleton<ScreenManager>.Instance.GetCanvas();
			GameObject popupObject = canvas != null ? Instantiate( prefab, canvas.transform, false ) : Instantiate( prefab );
			T popup = popupObject.GetComponent<T>();
			if ( popup == null )
			{
				Debug.LogError( "PopupBase: the prefab at " + path + " has no " + typeof(T).Name );
				Destroy( popupObject );
				return null;
			}

			s_popupsActive++;
			s_popupPending = false;
			s_openPopups.Add( popup );
			popup.m_callback = callback;

			GeneralEvents.SystemBackPressed += popup.OnBackPressed;

			UIAnimator animator = popup.GetComponent<UIAnimator>();
			if ( animator != null )
			{
				animator.PlayAnimation( ANIM_INTRO, null, 0f, false );
			}

			return popup;
		}

		////////////////////////////////////////////////////////////////////////

		protected virtual void Close()
		{
			// The count drops at once, so a popup still playing its outro no longer counts as
			// active.
			s_popupsActive--;
			s_openPopups.Remove( this );

			// Animate if there's an animator
			UIAnimator animator = GetComponent<UIAnimator>();

			// Close audio
			MonoSingleton<AudioManager>.Instance.PlayOneShot( AUDIO_CLOSE, AudioManager.CHANNEL_SFX, 1f );

			if ( animator != null )
			{
				animator.PlayAnimation( ANIM_OUTRO, () => 
				{
					Destroy(gameObject);
				}, 0f, false );
			}
			else
			{
				Destroy(gameObject);
			}

			// Unsubscribing here, and not on destroy, means back presses during the outro no
			// longer reach this popup, so the counter is not decremented twice.
			GeneralEvents.SystemBackPressed -= OnBackPressed;
		}

		protected virtual void OnBackPressed()
		{
			// Every open popup gets the back event, but only the last one closes.
			if ( s_openPopups[s_openPopups.Count - 1] == this )	// This Popup is the last one, so it's the first pressed
			{
				Close();
			}
		}
	}
}
