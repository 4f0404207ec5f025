/*
 * Singleton that sends replay analytics through Dispatcher; its recording calls return false.
 */
using UnityEngine;

using Core.Analytics;


public class EveryplayManager : Core.Utils.MonoSingleton<EveryplayManager>
{
	protected override void Init ()
	{
	}

	public bool StartRecording ()
	{
		return false;
	}

	public bool StopRecording ()
	{
		return false;
	}

	public void ShowRecording ()
	{
	}


	public void SendReplayPressedAnalyticEvent (string method)
	{
		Dispatcher.SendEvent ("replay_moment_clicked", "method", method);
	}

	public void SendUploadAnalyticEvent (string method, int videoID)
	{
		// Two name/value pairs go in as Param objects, while the click event above passes its
		// single pair as plain arguments.
		Dispatcher.SendEvent ("replay_moment_shared", new Dispatcher.Param { name = "method", value = method }, new Dispatcher.Param { name = "video_id", value = videoID });
	}
}
