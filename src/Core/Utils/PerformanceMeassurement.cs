/*
 * Times named stretches of code with pooled stopwatches and logs each start and elapsed
 * milliseconds to the Unity console. AddWatch takes a stopwatch from the pool or makes one and
 * files it under the key, and StopWatchAndPrint with the same key logs the time and returns it to
 * the pool. Calling AddWatch again on a key that is still running throws.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;
using Debug = UnityEngine.Debug;

namespace Core.Utils
{
	public static class PerformanceMeassurement
	{
		private static Queue<WatchObject> s_watchPool = new Queue<WatchObject> ();
		private static Dictionary<string, WatchObject> s_dictionary = new Dictionary<string, WatchObject>();

		////////////////////////////////////////////////////////////////////////
		/// 
		/// Watcher
		/// 

		public static void AddWatch ( string key, int level = 0 )
		{
			Print ( key, "Start", level );

			WatchObject watchObject;

			if ( s_watchPool.Count > 0 )
			{
				watchObject = s_watchPool.Dequeue ();
				// A pooled watch keeps its old time, so without Reset, Start would add to it.
				watchObject.watch.Reset ();
			}
			else
			{
				watchObject = new WatchObject( );
				watchObject.watch = new System.Diagnostics.Stopwatch( );
			}

			watchObject.level = level;
			watchObject.watch.Start ();

			s_dictionary.Add ( key, watchObject );
		}

		public static void StopWatchAndPrint ( string key )
		{
			// Throws if the key was never started or was already stopped.
			WatchObject watchObject = s_dictionary[key];

			watchObject.watch.Stop ();
			Print ( key, watchObject.watch.ElapsedMilliseconds.ToString(), watchObject.level );

			s_dictionary.Remove ( key );
			s_watchPool.Enqueue ( watchObject );
		}

		public static void Clean ( )
		{
			// This also drops running watches, so stopping one of them afterwards throws.
			s_dictionary.Clear ();
			s_watchPool.Clear ();
		}

		////////////////////////////////////////////////////////////////////////
		/// 
		/// Output
		/// 

		public static void Print ( string key, string message , int level = 0 )
		{
			string log = "[PM]> ";

			if ( level > 0 )
			{
				// Each level adds one tab marker, so level 2 logs "[PM]> \t> \t> key - message".
				for ( int i = 0; i < level; ++i )
				{
					log += "\t> ";
				}
			}

			Debug.Log ( log + key + " - " + message );
		}

		////////////////////////////////////////////////////////////////////////

		struct WatchObject
		{
			public Stopwatch watch;
			public int level;
		}
	}
}
