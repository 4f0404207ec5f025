namespace Core.Utils
{
	/// <summary>
	/// Singleton the boot touches so that it exists from the start (Bootstrap.InitMenuObserver).
	/// </summary>
	public class MenuObserver : MonoSingleton<MenuObserver>
	{
	}
}
