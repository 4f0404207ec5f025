namespace Core.Utils
{
	/// <summary>
	/// Results a popup hands to the Action&lt;int&gt; callback given to PopupBase.ShowPopup.
	/// </summary>
	public static class POPUP_RESULT
	{
		public const int OK = 0;
	}
}
