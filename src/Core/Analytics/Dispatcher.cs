namespace Core.Analytics
{
	// Handles the sending of events to analytics.
	public static class Dispatcher
	{
		// Parametrised event format casting
		///////////////////////////////////////////////////////////////	

		public class Param
		{
			public string name;
			public object value;

			public Param()
			{
				// This comment is to shut unity up about the fact that this class may not be instantiated elsewhere
				return; 
			}

			/// <summary>
			/// Value is an object, so a value type passed here is boxed.
			/// </summary>
			public Param(string _name, object _value)
			{
				name  = _name;
				value = _value;
			}
		}

		/// <summary>
		/// Every send method here has an empty body, so any input, including null names or params,
		/// is accepted and nothing is sent or thrown.
		/// </summary>
		public static void SendAdEvent(string eventName)
		{
		}

		// Sends an event with no parameters
		///////////////////////////////////////////////////////////////	
		public static void SendEvent(string eventName) { }

		// Sends an event with one parameter
		///////////////////////////////////////////////////////////////
		public static void SendEvent(string eventName, string paramName, object paramVal) {}

		// Sends an event with multiple parameters
		///////////////////////////////////////////////////////////////
		public static void SendEvent(string eventName, params Param[] moreParams) {}

		// Sends an event recording what UI screen or popup window was just displayed
		///////////////////////////////////////////////////////////////
		public static void SendScreenEvent(string screenName) {}

		// Sends an event recording what menu button or clickable object was just clicked
		///////////////////////////////////////////////////////////////
		public static void SendButtonEvent(string buttonName) {}
	}
}
