/*
 * Exposes an RFID API to a COM host and forwards reader events to the host's asynchronous external
 * event sink. The static constructor sets the log file and installs the API-backed statics before
 * any instance exists. CreateInteropObject builds the API object and hooks five static reader
 * events. Every handler runs through StaticEvents_Handler, which logs, drops the event when no
 * sink is set, and serializes delivery by locking on that sink. Event payloads are packed into
 * single strings joined with '@'.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

using _1C;

using Cleverence.RFID;

using Interop = Cleverence.RFID.Api;

namespace AddIn
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ProgId("AddIn.CleverenceRFID")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("B68F1CD1-6019-41b4-A7D1-12BB86EF416B")]
	public class CleverenceRFID : CleverenceInterop
	{
		static CleverenceRFID()
		{
			// The static constructor runs before the first instance is created, so the log file
			// name and the statics are in place before any interop object is built.
			Log.FileName = "CleverenceRFID_log.txt";
			CleverenceInteropStatics.Instance = new CleverenceApiInteropStatics();
		}

		protected override object CreateInteropObject()
		{
			Interop result = new Interop();

			// Each created API object is logged with its full type name and version.
			Log.Write(result.GetType().FullName + ": " + result.Version);

			// These subscriptions are static and shared by all interop objects, so each is removed
			// before it is added and the host receives each event once.
			RfidReader.Static_TagRead -= new RfidReadEventHandler(StaticEvents_TagRead);
			RfidReader.Static_TagWrite -= new RfidWriteEventHandler(StaticEvents_TagWrite);
			RfidReader.Static_LookupTagsEnded -= new LookupTagsEndedEventHandler(StaticEvents_LookupTagsEnded);
			RfidReader.ReaderFound -= new ReaderFoundEventHandler(RfidReader_ReaderFound);
			RfidReader.Static_StatusChanged -= new RfidReaderStatusСhanged(StaticEvents_ReaderStatusChanged);
			RfidReader.Static_TagRead += new RfidReadEventHandler(StaticEvents_TagRead);
			RfidReader.Static_TagWrite += new RfidWriteEventHandler(StaticEvents_TagWrite);
			RfidReader.Static_LookupTagsEnded += new LookupTagsEndedEventHandler(StaticEvents_LookupTagsEnded);
			RfidReader.ReaderFound += new ReaderFoundEventHandler(RfidReader_ReaderFound);
			RfidReader.Static_StatusChanged += new RfidReaderStatusСhanged(StaticEvents_ReaderStatusChanged);

			return result;
		}

		protected override void DisposeImpl()
		{
			if (Object != null)
			{
				// Disconnects all readers by invoking a public method with no arguments on the
				// created object; when no object was ever created, nothing is called.
				InvokeMember("DisconnectAllReaders", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod,
					null, Object, null, null, null, null);
			}
		}

		protected override void InitImpl()
		{
		}

		protected override void DoneImpl()
		{
		}

		private static void StaticEvents_Handler(string eventName, ThreadStart t)
		{
			if (Interop.Static_DetailedLog) Log.Write(eventName + " event");

			if (Application.AsyncEvent == null)
			{
				if (Interop.Static_DetailedLog) Log.Write("Application.AsyncEvent is null!");
				return;
			}

			// Locking on the sink keeps events raised on different threads from reaching the host
			// at the same time. Delivery exceptions are logged and swallowed, so they never
			// propagate back into the reader's event source.
			lock (Application.AsyncEvent)
			{
				try
				{
					t();
				}
				catch (Exception ex)
				{
					Log.Write("_1C.Application.AsyncEvent.ExternalEvent", ex);
				}
			}
		}

		private static void StaticEvents_ReaderStatusChanged(string readerUrl)
		{
			StaticEvents_Handler("ReaderStatusChanged", () =>
			{
				Application.AsyncEvent.ExternalEvent("CleverenceRFID", "ИзменениеСтатусаСчитывателя", readerUrl);
			});
		}

		private static void StaticEvents_TagRead(object sender, RfidReadEventArgs e)
		{
			StaticEvents_Handler("TagRead", () =>
			{
				// Each tag is sent to the host as a separate event.
				foreach (RfidTag tag in e.Tags)
				{
					if (Interop.Static_DetailedLog) Log.Write("TagRead: " + tag.TagId);
				
					// Builds "commandId@readerUrl@tagId" and drops any prefix that is null; for
					// example, with no command, reader url "r1" and tag "E2" the payload is
					// "r1@E2".
					StringBuilder sb = new StringBuilder();
					if (tag.Command != null) sb.Append(tag.Command.Id).Append('@');
					if (tag.ReaderUrl != null) sb.Append(tag.ReaderUrl).Append('@');
					sb.Append(tag.TagId);
					Application.AsyncEvent.ExternalEvent("CleverenceRFID", "Чтение", sb.ToString());
				}
			});
		}

		private static void StaticEvents_LookupTagsEnded(object sender, LookupTagsEndedEventArgs e)
		{
			StaticEvents_Handler("LookupTagsEnded", () =>
			{
				RfidReader reader = sender as RfidReader;
				// A sender that is not an RfidReader gives an empty url, so the payload is just
				// the end-type prefix.
				string readerUrl = reader == null ? "" : reader.Url;
				string result;
				if (e.Type == LookupTagsEndType.TimeIsUp) result = "ИстеклоВремя@";
				else if (e.Type == LookupTagsEndType.Aborted) result = "Оборвано@";
				else result = "Исключение@";
				if (Interop.Static_DetailedLog) Log.Write("LookupTagsEnded: url=«" + readerUrl + "»");
				Application.AsyncEvent.ExternalEvent("CleverenceRFID", "ЧтениеОкончено", result + readerUrl);
			});
		}

		private static void StaticEvents_TagWrite(object sender, RfidWriteEventArgs e)
		{
			StaticEvents_Handler("TagWrite", () =>
			{
				// The payload is the old tag id and the new tag id joined by '@'.
				string result = e.OldTagId + "@" + e.NewTagId;
				if (Interop.Static_DetailedLog) Log.Write("TagWrite: " + result);
				Application.AsyncEvent.ExternalEvent("CleverenceRFID", "Запись", result);
			});
		}

		private static void RfidReader_ReaderFound(RfidReader reader)
		{
			StaticEvents_Handler("ReaderFound", () =>
			{
				if (Interop.Static_DetailedLog) Log.Write("ReaderFound: url=«" + reader.Url + "»");
				Application.AsyncEvent.ExternalEvent("CleverenceRFID", "НайденСчитыватель", reader.Url);
			});
		}
	}
}
