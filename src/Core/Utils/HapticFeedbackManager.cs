using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;

namespace Core.Utils
{
    using Analytics;
    using Ads;

    public class HapticFeedbackManager : MonoSingleton<HapticFeedbackManager>
    {
		public class HapticFeedback
		{
			protected int m_id;
			protected bool m_isReleased;
			protected bool m_isPrepared;

			public HapticFeedback(int id)
			{
				m_id = id;
				m_isReleased = false;
				m_isPrepared = false;
				InstantiateFeedbackGenerator(m_id);
			}

			public void Trigger(bool stayPrepared = false)
			{
				if (Instance.HapticEnabled)
				{
					if(m_isReleased)
					{
						InstantiateFeedbackGenerator(m_id);
						m_isReleased = false;
					}
					if (!AdsManager.Instance.AdStarted)
					{
						TriggerFeedbackGenerator(m_id);
					}
					m_isPrepared = false;
					
					if(stayPrepared)
					{
						Prepare();
					}
				}
			}

			public void Release()
			{
				if (Instance.HapticEnabled)
				{
					ReleaseFeedbackGenerator(m_id);
					m_isReleased = true;
				}
			}

			public void Prepare()
			{
				if (Instance.HapticEnabled)
				{
					if(m_isReleased)
					{
						InstantiateFeedbackGenerator(m_id);
						m_isReleased = false;
					}
					PrepareFeedbackGenerator(m_id);
					m_isPrepared = true;
				}
			}
		}

		public class HapticNotifier : HapticFeedback
		{
			public HapticNotifier(int id) : base(id){}

			public enum Type
			{
				SUCCESS,
				WARNING,
				FAIL
			}

			public void Trigger(Type type, bool stayPrepared = false)
			{
				m_id += (int)type;
				base.Trigger(stayPrepared);
				m_id -= (int)type;
			}
		}

		// Selection helper
		public static HapticFeedback SELECTION_HAPTIC = new HapticFeedback (0);
		// Impact helpers
		public static HapticFeedback LIGHT_IMPACT_HAPTIC = new HapticFeedback (1);
		public static HapticFeedback MEDIUM_IMPACT_HAPTIC = new HapticFeedback (2);
		public static HapticFeedback HEAVY_IMPACT_HAPTIC = new HapticFeedback (3);
		// Notification helper
		public static HapticNotifier NOTIFICATION_HAPTIC = new HapticNotifier (4);

        private bool m_hapticEnabled = true;
        public bool HapticEnabled { get { return m_hapticEnabled; } }
		private static string DONT_TRIGGER_HAPTIC_TAG = "DontTriggerHaptic";

		public enum Type
		{
			SELECTION,
			LIGHT_IMPACT,
			MEDIUM_IMPACT,
			HEAVY_IMPACT
		}

        protected override void Start()
        {
            base.Start();
        }

        protected override void Init()
        {
            ReadHapticSettingsFromBucket();
        }

        public void SetHapticEnable(bool enable, bool save = true)
        {
            Dispatcher.SendEvent("haptic_toggled", "status", enable ? "on" : "off");
            m_hapticEnabled = enable;
            if (save)
            {
                WriteHapticSettingsToBucket();
            }
        }

        public bool DeviceSupportsHaptic()
        {
            return false;
        }

        private void ReadHapticSettingsFromBucket()
        {
            m_hapticEnabled = SaveDataManager.GetBool("haptic_enabled", true);
        }

        private void WriteHapticSettingsToBucket()
        {
            SaveDataManager.SetBool("haptic_enabled", m_hapticEnabled);
        }

        [DllImport("__Internal")]
        private static extern void _instantiateFeedbackGenerator(int id);

		[DllImport("__Internal")]
		private static extern void _prepareFeedbackGenerator(int id);

        [DllImport("__Internal")]
        private static extern void _triggerFeedbackGenerator(int id);

        [DllImport("__Internal")]
        private static extern void _releaseFeedbackGenerator(int id);

		private static void InstantiateFeedbackGenerator(int id)
        {
            #if UNITY_IOS
            _instantiateFeedbackGenerator(id);
            #endif
        }

		private static void PrepareFeedbackGenerator(int id)
        {
            #if UNITY_IOS
            _prepareFeedbackGenerator(id);
            #endif
        }

        private static void TriggerFeedbackGenerator(int id)
        {
            #if UNITY_IOS
            _triggerFeedbackGenerator(id);
            #endif
        }

        private static void ReleaseFeedbackGenerator(int id)
        {
            #if UNITY_IOS
            _releaseFeedbackGenerator(id);
            #endif
        }

        protected override void Update(){
			if (HapticEnabled && Input.GetMouseButtonDown(0)) {
				GameObject selectedGameObject = EventSystem.current.currentSelectedGameObject;

				if (selectedGameObject != null) {
					if (selectedGameObject.GetComponent (typeof(Selectable)) != null
						&& selectedGameObject.tag != DONT_TRIGGER_HAPTIC_TAG) {
						SELECTION_HAPTIC.Trigger ();
					}
				}
			}
		}
	}
}
