/*
 * Holds the build's version string as a compile-time constant for other code to read.
 */
using System;

namespace Utils {
	public static class EmbededVersion {
		public const string Version = "1.1.0.1443";
	}
}
