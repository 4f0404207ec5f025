using UnityEngine;
using Core.Utils;

namespace UI
{
	/// <summary>
	/// Shows its spinner while at least one request it was told about is still waiting for its
	/// answer.
	/// </summary>
	public class LoadingSpinnerWidget : BaseBehaviour
	{
		[SerializeField]
		private GameObject m_spinner;

		private int m_requestsPending = 0;

		public void RequestSent()
		{
			m_requestsPending++;
			UpdateSpinner();
		}

		/// <summary>
		/// An answer without a request sent before it leaves the count at zero.
		/// </summary>
		public void RequestReceived()
		{
			if (m_requestsPending > 0)
			{
				m_requestsPending--;
			}
			UpdateSpinner();
		}

		private void UpdateSpinner()
		{
			if (m_spinner != null)
			{
				m_spinner.SetActive(m_requestsPending > 0);
			}
		}
	}
}
