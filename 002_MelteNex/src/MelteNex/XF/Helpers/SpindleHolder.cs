using System;

namespace TaltaBex
{
	public static class SpindleHolder
	{
		public static string r() => $"[{Environment.CurrentManagedThreadId}] ";
	}
}
