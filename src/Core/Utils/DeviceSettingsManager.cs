namespace Core.Utils
{
	/// <summary>
	/// Singleton the boot touches so that it exists from the start
	/// (Bootstrap.InitDeviceSettingsManager).
	/// </summary>
	public class DeviceSettingsManager : MonoSingleton<DeviceSettingsManager>
	{
	}
}
