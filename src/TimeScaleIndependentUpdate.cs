using UnityEngine;

/// <summary>
/// Base for behaviours that advance with real time whatever Time.timeScale is: deltaTime is the
/// unscaled time since the previous Update.
/// </summary>
public class TimeScaleIndependentUpdate : MonoBehaviour
{
	private float m_lastTime;

	protected float deltaTime { get; private set; }

	protected virtual void Awake()
	{
		m_lastTime = Time.realtimeSinceStartup;
	}

	protected virtual void Update()
	{
		deltaTime = Time.realtimeSinceStartup - m_lastTime;
		m_lastTime = Time.realtimeSinceStartup;
	}
}
