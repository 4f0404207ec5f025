/*
 * Decides whether the device runs slowly by timing frames in a coroutine. The verdict is cached in
 * PlayerPrefs along with the frame threshold it was judged against. IsSlowDevice and IsCheckNeeded
 * load that saved state lazily. StartCheck launches the measurement, which raises a GeneralEvents
 * event when it finishes. Disable forces the normal verdict for the session.
 */
using System.Collections;
using Core.Events;
using Evrario;
using LanneVik;
using UnityEngine;

namespace Core.Utils
{
	public class SlowDeviceCheck
	{
		/// <summary>
		/// Starts at UNKNOW so that the first query reads PlayerPrefs.
		/// </summary>
		private static int s_deviceType = UNKNOW;
		private static float s_deltaTime = 0.0f;
		private static float s_avgFPS = 0.0f;

		private const int CALCULATING = -3;
		private const int UNKNOW = -2;
		private const int NOTCALCULATED = -1;
		private const int SLOW = 0;
		private const int NORMAL = 1;
		private const string KEY_TYPE = "device_speed_check";
		private const string KEY_THRESHOLD = "device_speed_framerate";
		private const int THRESHOLD = 28;
		private const int FRAME_TEST = 100;

		private static void CheckDeviceType()
		{
			// Saved state is loaded only once per session; after that the in-memory value wins,
			// including CALCULATING.
			if (s_deviceType != UNKNOW)
				return;

            s_deviceType = PlayerPrefs.GetInt(KEY_TYPE, NOTCALCULATED);

            if(s_deviceType != NOTCALCULATED)
            {
            	GameSettings settings = GameSettingsManager.Instance.GetGameSettings();
            	int threshold = settings.slowDeviceCheckSettings.slowDeviceFrameThreshold;

            	int savedThreshold = PlayerPrefs.GetInt(KEY_THRESHOLD, threshold);

            	// A verdict judged against a different threshold is discarded, so the check runs
            	// again.
            	if(savedThreshold != threshold)
            		s_deviceType = NOTCALCULATED;
            }
		}

		public static void Disable()
		{
			s_deviceType = NORMAL;
		}

		public static bool IsSlowDevice()
		{
			CheckDeviceType();
			// Also true while the device is not yet measured or still calculating.
			return s_deviceType != NORMAL;
		}

		public static bool IsCheckNeeded()
		{
			CheckDeviceType();
			return s_deviceType == NOTCALCULATED;
		}

		public static void StartCheck(bool forceCheck = false)
		{
			if(IsCheckNeeded() || forceCheck)
			{
				// Setting CALCULATING first makes IsCheckNeeded false, so repeated calls start no
				// second run unless forceCheck is set.
				s_deviceType = CALCULATING;
				CoroutineHelper.Instance.StartCoroutine(MeasureFrameRate());
			}
		}

		private static IEnumerator MeasureFrameRate()
		{
			GameSettings settings = GameSettingsManager.Instance.GetGameSettings();
			int threshold = settings.slowDeviceCheckSettings.slowDeviceFrameThreshold;
			int frameCountTest = settings.slowDeviceCheckSettings.slowDeviceFrameCountTest;

			int counter = 0;
			// The smoothed delta starts from this frame's delta, not from zero or an earlier run.
			s_deltaTime = Time.deltaTime;
			while(counter < frameCountTest)
			{
				counter++;
				// Moves 10% toward each new delta; e.g. 0.02 and a 0.04 frame give 0.022.
				s_deltaTime += (Time.deltaTime - s_deltaTime) * 0.1f;
				float fps= 1.0f/s_deltaTime;

				// The mean of this run's counter samples.
				s_avgFPS = (s_avgFPS * (counter - 1) + fps)/counter;
				yield return null;
			}

			// With a threshold of 28, an average of 25 fps means SLOW.
			if (s_avgFPS < threshold)
			{
				s_deviceType = SLOW;
			}
			else
			{
				s_deviceType = NORMAL;
			}

			PlayerPrefs.SetInt(KEY_TYPE, s_deviceType);
			// Stored so CheckDeviceType can detect a changed setting.
			PlayerPrefs.SetInt(KEY_THRESHOLD, threshold);

			GeneralEvents.SendSlowDeviceCheckedEvent();
		}
	}
}
