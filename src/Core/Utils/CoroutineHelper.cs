using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Runs coroutines for code that is not a MonoBehaviour (SlowDeviceCheck, quest actions).
	/// </summary>
	public class CoroutineHelper : MonoSingleton<CoroutineHelper>
	{
		public Coroutine Run(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}
	}
}
