using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// A behaviour that makes web requests for itself: an image request runs as this behaviour's
	/// coroutine, so it ends with the behaviour, and a newer request with the same id replaces an
	/// older one, whose callbacks are then never called.
	/// </summary>
	public class RequestBaseBehaviour : BaseBehaviour
	{
		private const string TIMEOUT_ERROR = "timeout";

		private Dictionary<string, int> m_requestSerials = new Dictionary<string, int>();
		private int m_lastSerial = 0;

		#region Requests

		/// <summary>
		/// Downloads an image. successCallback gets the finished download (its texture holds the
		/// image), errorCallback the error text ("timeout" when timeOut seconds, if above zero,
		/// pass first). progressCallback gets the progress each frame until done.
		/// </summary>
		protected void ImageRequest(string url, Action<WWW> successCallback, Action<string> errorCallback, Action<ProgressResponse> progressCallback = null, string requestId = null, float timeOut = 0f)
		{
			m_lastSerial++;
			int serial = m_lastSerial;
			if (requestId != null)
			{
				m_requestSerials[requestId] = serial;
			}

			StartCoroutine(DoImageRequest(url, successCallback, errorCallback, progressCallback, requestId, serial, timeOut));
		}

		private IEnumerator DoImageRequest(string url, Action<WWW> successCallback, Action<string> errorCallback, Action<ProgressResponse> progressCallback, string requestId, int serial, float timeOut)
		{
			WWW www = new WWW(url);
			float timeBefore = Time.unscaledTime;
			bool timedOut = false;

			while (www.isDone == false)
			{
				if (progressCallback != null && IsCurrentRequest(requestId, serial))
				{
					ProgressResponse progress;
					progress.progress = www.progress;
					progress.isDone = false;
					progressCallback(progress);
				}

				if (timeOut > 0f && (Time.unscaledTime - timeBefore) > timeOut)
				{
					timedOut = true;
					break;
				}
				yield return null;
			}

			// A request replaced by a newer one with the same id answers nothing.
			if (IsCurrentRequest(requestId, serial) == false)
			{
				yield break;
			}
			if (requestId != null)
			{
				m_requestSerials.Remove(requestId);
			}

			if (timedOut)
			{
				if (errorCallback != null)
				{
					errorCallback(TIMEOUT_ERROR);
				}
			}
			else if (string.IsNullOrEmpty(www.error) == false)
			{
				if (errorCallback != null)
				{
					errorCallback(www.error);
				}
			}
			else
			{
				if (progressCallback != null)
				{
					ProgressResponse progress;
					progress.progress = 1f;
					progress.isDone = true;
					progressCallback(progress);
				}

				if (successCallback != null)
				{
					successCallback(www);
				}
			}
		}

		private bool IsCurrentRequest(string requestId, int serial)
		{
			if (requestId == null)
			{
				return true;
			}

			int current;
			return m_requestSerials.TryGetValue(requestId, out current) && current == serial;
		}

		#endregion
	}
}
