/*
 * Drives the CrossPromotion component on this object. On start and on each later re-enable it
 * hides the ad. When the network is reachable and the location's settings allow a show, it
 * initializes the promotion and plays an ad. Values passed to the public Init after Start take
 * effect only at the next re-enable. Clicks forward the press and send an analytics event.
 */
using System.Collections.Generic;
using Core.Analytics;
using Core.Utils;
using Evrario;
using UnityEngine;
using Dispatcher = Core.Analytics.Dispatcher;
using Param = Core.Analytics.Dispatcher.Param;

public class CrossPromotionAmbient : BaseBehaviour
{
	private CrossPromotion m_crossPromotion;
	private string m_crossPromoLocation;
	private string m_analyticsLocation;
	/// <summary>
	/// Unity calls OnEnable before Start, so this flag keeps OnEnable from running Init before
	/// Start has.
	/// </summary>
	private bool m_started;
	private bool m_initialized;
	private List<CrossPromotion.VisualDependency> m_visualDependencies;

	public void PressedButton()
	{
		m_crossPromotion.PressedAdd();
		// The name is read after PressedAdd, so it reflects whatever ad is current once the press
		// is handled.
		string currentAdAnalyticName = m_crossPromotion.GetCurrentAdAnalyticName();
		List<Param> list = new List<Param>();
		list.Add(new Param("name", currentAdAnalyticName));
		list.Add(new Param("location", m_analyticsLocation));
		Dispatcher.SendEvent("ambient_video_clicked", list.ToArray());
	}

	public void Init(string crossPromoLocation, string analyticsLocation, List<CrossPromotion.VisualDependency> dependencies = null)
	{
		m_analyticsLocation = analyticsLocation;
		m_crossPromoLocation = crossPromoLocation;
		m_visualDependencies = dependencies;
	}

	protected override void Start()
	{
		base.Start();
		Init();
		m_started = true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (m_started)
		{
			Init();
		}
	}

	private void Init()
	{
		// Initialize runs once, at the first Init that passes the checks, even though Init repeats
		// on every re-enable.
		if (m_crossPromotion == null)
		{
			m_crossPromotion = GetComponent<CrossPromotion>();
		}
		// Hiding first leaves the ad hidden whenever any later check fails.
		m_crossPromotion.Hide();
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			CrossPromotionLocation locationSettings = MonoSingleton<CrossPromotionManager>.Instance.GetLocationSettings(m_crossPromoLocation);
			if (locationSettings != null && locationSettings.CanShow() && locationSettings.CanShow_BootsBetween() && locationSettings.CanShow_TimeBefore())
			{
				if (!m_initialized)
				{
					m_crossPromotion.Initialize(m_crossPromoLocation, m_visualDependencies);
					m_initialized = true;
					// The dependencies are passed only to the single Initialize call, so they are
					// released afterwards.
					m_visualDependencies = null;
				}
				// Runs on every Init that passes the checks, so each re-enable plays an ad again.
				m_crossPromotion.PlayAd(null, null, true);
			}
		}
	}
}
