using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// One live component per type. Instance finds it in the scene or creates a GameObject for it;
	/// the first one awake becomes the instance and runs Init once.
	/// </summary>
	public class MonoSingleton<T> : BaseBehaviour where T : MonoBehaviour
	{
		#region private fields
		private static T s_instance;
		#endregion

		#region public properties
		public static T Instance
		{
			get
			{
				// A destroyed instance compares equal to null, so a new one is found or made.
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();

					if (s_instance == null && !typeof(T).IsAbstract)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						// Awake runs inside AddComponent and sets the instance before Init.
						T component = go.AddComponent<T>();

						if (s_instance == null)
						{
							s_instance = component;
						}
					}
				}

				return s_instance;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Makes sure the instance exists.
		/// </summary>
		public void Touch()
		{
		}
		#endregion

		#region MonoBehaviour Functions
		protected override void Awake()
		{
			base.Awake();

			if (s_instance == null)
			{
				s_instance = this as T;
			}

			if (s_instance == this)
			{
				Init();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (s_instance == this)
			{
				s_instance = null;
			}
		}
		#endregion

		#region protected methods
		protected virtual void Init()
		{
		}
		#endregion
	}
}
