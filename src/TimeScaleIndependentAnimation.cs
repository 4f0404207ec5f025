using System;
using System.Collections;
using UnityEngine;

public class TimeScaleIndependentAnimation : TimeScaleIndependentUpdate
{
    public bool m_playOnStart;

    private Action m_currentCompletionHandler;
    private float m_elapsedTime;
    private bool m_playing;
    private Animator m_animator;
    private float m_animationLength;
    private string m_animationName;
    private bool m_loop;
    private Coroutine m_coroutine;

    public bool IsPlaying
    {
        get { return m_playing; }
    }

    public void Play(string animationName, Action completionHandler = null)
    {
        m_currentCompletionHandler = completionHandler;
        m_elapsedTime = 0;
        m_animationName = animationName;
        if (m_animator == null)
            m_animator = GetComponent<Animator>();
        m_animator.Play(m_animationName, 0, 0);
        // Stops an earlier pending read so it cannot start playback with the previous clip's
        // length.
        if (m_coroutine != null)
            StopCoroutine(m_coroutine);
        m_coroutine = StartCoroutine(OneFrameDelayedAction());
    }

    // when using the script to create a new animation, if you try to get info from the animator
    // on the same frame, it has no knowlege of the new animation yet, so it has to be delayed by one frame
    private IEnumerator OneFrameDelayedAction()
    {
        yield return new WaitForEndOfFrame();
        var stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        m_animationLength = stateInfo.length;
        m_loop = stateInfo.loop;
        m_playing = true;
        m_coroutine = null;
    }

    protected override void Update()
    {
        base.Update();
        if (!m_playing)
            return;
        m_elapsedTime += deltaTime;
        // For example, 0.5 seconds into a 2-second clip gives 0.25.
        float normalizedTime = m_elapsedTime / m_animationLength;

        // The handler fires on every pass. A looping replay keeps the same handler and waits one
        // more frame before it resumes.
        if (m_elapsedTime >= m_animationLength)
        {
            m_playing = false;
            m_elapsedTime = 0;
            if (m_currentCompletionHandler != null)
                m_currentCompletionHandler();
            if (m_loop)
                Play(m_animationName, m_currentCompletionHandler);
            return;
        }
        // Sets the clip's position from the elapsed time each frame instead of relying on the
        // animator's own timing.
        m_animator.Play(m_animationName, -1, normalizedTime);
    }
}
