// Stand-in for a reader of the RFID API library that the add-in wraps: a simulated reader whose
// URL is the path of a text file listing the ids of the tags in its field, one a line. The events
// are static, as in the library, and are raised with the reader as sender.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Cleverence.RFID
{
	public class RfidReader
	{
		private readonly ManualResetEvent stop = new ManualResetEvent(false);

		public RfidReader(string url)
		{
			Url = url;
		}

		public string Url { get; private set; }

		public static event RfidReadEventHandler Static_TagRead;

		public static event RfidWriteEventHandler Static_TagWrite;

		public static event LookupTagsEndedEventHandler Static_LookupTagsEnded;

		public static event ReaderFoundEventHandler ReaderFound;

		public static event RfidReaderStatusСhanged Static_StatusChanged;

		private string[] ReadField()
		{
			return File.ReadAllLines(Url).Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
		}

		internal void Connected()
		{
			if (ReaderFound != null) ReaderFound(this);
			StatusChanged();
		}

		internal void StatusChanged()
		{
			if (Static_StatusChanged != null) Static_StatusChanged(Url);
		}

		/// <summary>
		/// Reads the field on a background thread, then waits for the timeout or for Stop, and
		/// tells how the lookup ended.
		/// </summary>
		internal void Lookup(int timeoutMs, string commandId)
		{
			RfidCommand command = string.IsNullOrEmpty(commandId) ? null : new RfidCommand(commandId);
			stop.Reset();
			Thread thread = new Thread(() =>
			{
				RfidTag[] tags = null;
				try
				{
					tags = ReadField().Select(id => new RfidTag(id, Url, command)).ToArray();
				}
				catch (Exception)
				{
				}
				LookupTagsEndType end = LookupTagsEndType.Exception;
				if (tags != null)
				{
					if (Static_TagRead != null) Static_TagRead(this, new RfidReadEventArgs(tags));
					end = stop.WaitOne(timeoutMs) ? LookupTagsEndType.Aborted : LookupTagsEndType.TimeIsUp;
				}
				if (Static_LookupTagsEnded != null) Static_LookupTagsEnded(this, new LookupTagsEndedEventArgs(end));
			});
			thread.IsBackground = true;
			thread.Start();
		}

		internal void Stop()
		{
			stop.Set();
		}

		internal void Write(string oldTagId, string newTagId)
		{
			string[] ids = ReadField();
			int index = Array.IndexOf(ids, oldTagId);
			if (index < 0) throw new ArgumentException("Tag " + oldTagId + " is not in the field of " + Url);
			ids[index] = newTagId;
			File.WriteAllLines(Url, ids);
			if (Static_TagWrite != null) Static_TagWrite(this, new RfidWriteEventArgs(oldTagId, newTagId));
		}
	}
}
