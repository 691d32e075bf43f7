// Stand-in for the API object of the RFID API library that the add-in wraps: it drives the
// simulated readers of RfidReader.cs. The add-in calls its members by name for the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace Cleverence.RFID
{
	public class Api
	{
		private readonly Dictionary<string, RfidReader> readers = new Dictionary<string, RfidReader>();

		public static bool Static_DetailedLog { get; set; }

		public static Exception Static_Exception { get; set; }

		public string Version
		{
			get
			{
				return typeof(Api).Assembly.GetName().Version.ToString();
			}
		}

		private RfidReader Reader(string url)
		{
			RfidReader reader;
			if (!readers.TryGetValue(url, out reader)) throw new InvalidOperationException("Reader " + url + " is not connected");
			return reader;
		}

		public void ConnectReader(string url)
		{
			if (!File.Exists(url)) throw new FileNotFoundException("No reader at " + url, url);
			RfidReader reader = new RfidReader(url);
			readers[url] = reader;
			reader.Connected();
		}

		public void LookupTags(string url, int timeoutMs, string commandId)
		{
			Reader(url).Lookup(timeoutMs, commandId);
		}

		public void StopLookup(string url)
		{
			Reader(url).Stop();
		}

		public void WriteTag(string url, string oldTagId, string newTagId)
		{
			Reader(url).Write(oldTagId, newTagId);
		}

		public void DisconnectAllReaders()
		{
			foreach (RfidReader reader in readers.Values) reader.StatusChanged();
			readers.Clear();
		}
	}
}
