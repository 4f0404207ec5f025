/*
 * Pairs a progress value with a flag telling whether the work finished.
 */
namespace Core.Utils {
	public struct ProgressResponse
	{
		public float progress;
		public bool isDone;
	}
}
