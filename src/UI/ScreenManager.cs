using Core.Utils;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Keeps the root canvas the boot hands over; popups, banners and bars are put on it.
	/// </summary>
	public class ScreenManager : MonoSingleton<ScreenManager>
	{
		private Canvas m_rootCanvas;

		public void SetRootCanvas(Canvas canvas)
		{
			m_rootCanvas = canvas;
		}

		/// <summary>
		/// The canvas set by SetRootCanvas; without one, the first canvas in the scene.
		/// </summary>
		public Canvas GetCanvas()
		{
			if (m_rootCanvas == null)
			{
				m_rootCanvas = FindObjectOfType<Canvas>();
			}
			return m_rootCanvas;
		}

		/// <summary>
		/// The canvas size in canvas units (its RectTransform's rect); the screen size when there is
		/// no canvas or it has no size yet.
		/// </summary>
		public Vector2 GetCanvasResolution()
		{
			Canvas canvas = GetCanvas();
			if (canvas != null)
			{
				RectTransform rectTransform = canvas.transform as RectTransform;
				if (rectTransform != null && rectTransform.rect.width > 0f && rectTransform.rect.height > 0f)
				{
					return rectTransform.rect.size;
				}
			}
			return new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		}
	}
}
