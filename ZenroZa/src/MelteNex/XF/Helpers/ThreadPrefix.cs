using System;

namespace TaltaBex
{
	public static class ThreadPrefix
	{
		public static string Get() => $"[{Environment.CurrentManagedThreadId}] ";
	}
}
