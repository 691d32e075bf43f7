using System;
using System.IO;

namespace AddIn
{
	/// <summary>
	/// Appends timestamped lines to FileName; reader threads and the host's thread may write at
	/// the same time, so each write holds a lock.
	/// </summary>
	public static class Log
	{
		private static readonly object sync = new object();

		public static string FileName { get; set; }

		public static void Write(string message)
		{
			lock (sync)
			{
				File.AppendAllText(FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
			}
		}

		public static void Write(string message, Exception ex)
		{
			Write(message + ": " + ex);
		}
	}
}
