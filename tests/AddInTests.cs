/*
 * Tests drive the add-in the way a host does: members are called by name through IReflect, and
 * events go to a Recorder given to Init. A temporary file holding the lines T1 and T2 is passed as
 * the reader url, and the tests expect those lines back as tags. There is one static add-in for
 * the whole class, and each test instance re-inits it with its own Recorder. Lookup runs
 * asynchronously, so Lookup waits on an event that is set when the end message arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using _1C;
using AddIn;
using Cleverence.RFID;
using Xunit;

namespace Tests
{
	public class AddInTests : IDisposable
	{
		/// <summary>
		/// Adds are locked so that callbacks arriving while a test waits in Lookup cannot
		/// interleave in the list.
		/// </summary>
		class Recorder : IAsyncEvent
		{
			public readonly List<string> Events = new List<string>();
			public readonly AutoResetEvent LookupEnded = new AutoResetEvent(false);

			public void ExternalEvent(string source, string message, string data)
			{
				lock (Events) Events.Add(source + "|" + message + "|" + data);
				// LookupEnded is an AutoResetEvent, so each end message releases exactly one
				// WaitOne; a second lookup in the same test needs its own end event.
				if (message == "ЧтениеОкончено") LookupEnded.Set();
			}
		}

		static readonly CleverenceRFID addIn;

		readonly Recorder recorder = new Recorder();
		/// <summary>
		/// GetTempFileName gives a unique file per test, so log assertions that name this url
		/// cannot match lines left by earlier tests in the shared log.
		/// </summary>
		readonly string url = Path.GetTempFileName();

		static AddInTests()
		{
			// The log is appended to, so lines of an earlier run are removed first.
			File.Delete("CleverenceRFID_log.txt");
			addIn = new CleverenceRFID();
		}

		public AddInTests()
		{
			File.WriteAllLines(url, new[] { "T1", "T2" });
			addIn.Init(recorder);
		}

		public void Dispose()
		{
			// Tests that turn the detailed log on leave the static set, so it is reset here;
			// otherwise later tests would see per-event log lines.
			Api.Static_DetailedLog = false;
			File.Delete(url);
		}

		/// <summary>
		/// Exceptions raised by the member reach the test as their own type (the failed-call test
		/// expects ArgumentException directly).
		/// </summary>
		static object Call(string name, params object[] args)
		{
			return ((IReflect)addIn).InvokeMember(name, BindingFlags.InvokeMethod, null, addIn, args, null, null, null);
		}

		/// <summary>
		/// ConnectReader's found and status events are cleared before the lookup starts.
		/// whileRunning runs while the lookup is in progress. The wait gives up after 10 s, and the
		/// result is a snapshot copy of the events.
		/// </summary>
		string[] Lookup(int timeoutMs, string commandId, Action whileRunning)
		{
			Call("ConnectReader", url);
			recorder.Events.Clear();
			Call("LookupTags", url, timeoutMs, commandId);
			whileRunning();
			Assert.True(recorder.LookupEnded.WaitOne(10000));
			return recorder.Events.ToArray();
		}

		static string LogText()
		{
			return File.ReadAllText(Log.FileName);
		}

		[Fact]
		public void LoadingLogsTheApiVersionAndSetsTheStatics()
		{
			Assert.Contains("Cleverence.RFID.Api: " + new Api().Version, LogText());
			Assert.IsType<CleverenceApiInteropStatics>(CleverenceInteropStatics.Instance);
		}

		[Fact]
		public void ConnectingAReaderRaisesFoundAndStatusEvents()
		{
			// A further add-in instance must not make the host receive each event once more.
			new CleverenceRFID();
			Call("ConnectReader", url);

			Assert.Equal(new[] { "CleverenceRFID|НайденСчитыватель|" + url, "CleverenceRFID|ИзменениеСтатусаСчитывателя|" + url }, recorder.Events);
		}

		[Fact]
		public void ReadTagsCarryTheCommandIdOnlyWhenGiven()
		{
			// With a 10 ms timeout and id C1, each file line yields an event of the form
			// "C1@url@tag", and the lookup ends with "ИстеклоВремя@url". With an empty id the
			// "C1@" prefix is left out.
			Assert.Equal(new[] { "CleverenceRFID|Чтение|C1@" + url + "@T1", "CleverenceRFID|Чтение|C1@" + url + "@T2", "CleverenceRFID|ЧтениеОкончено|ИстеклоВремя@" + url },
				Lookup(10, "C1", () => { }));
			Assert.Equal("CleverenceRFID|Чтение|" + url + "@T1", Lookup(10, "", () => { })[0]);
		}

		[Fact]
		public void LookupEndsAbortedOnStopAndWithExceptionWhenTheFieldCantBeRead()
		{
			// Under a 60000 ms timeout, only StopLookup can end the lookup within the 10 s wait;
			// index 2 follows the two tag reads.
			Assert.Equal("CleverenceRFID|ЧтениеОкончено|Оборвано@" + url, Lookup(60000, "C2", () => Call("StopLookup", url))[2]);

			recorder.Events.Clear();
			// The reader is still connected from Lookup. Removing its file makes the read fail, so
			// the only event expected is the end with "Исключение".
			File.Delete(url);
			Call("LookupTags", url, 10, "C3");
			Assert.True(recorder.LookupEnded.WaitOne(10000));
			Assert.Equal(new[] { "CleverenceRFID|ЧтениеОкончено|Исключение@" + url }, recorder.Events);
		}

		[Fact]
		public void WritingATagRaisesOldAndNewIds()
		{
			Call("ConnectReader", url);
			Call("WriteTag", url, "T2", "T9");

			// Events 0 and 1 are the found and status events raised by ConnectReader.
			Assert.Equal("CleverenceRFID|Запись|T2@T9", recorder.Events[2]);
			Assert.Equal(new[] { "T1", "T9" }, File.ReadAllLines(url));
		}

		[Fact]
		public void FailedCallIsRecordedLoggedAndThrownToTheCaller()
		{
			Call("ConnectReader", url);
			// T7 is not in the file, so WriteTag throws, and that same exception object is
			// expected in Api.Static_Exception and in the log under the member name.
			ArgumentException ex = Assert.Throws<ArgumentException>(() => Call("WriteTag", url, "T7", "T9"));

			Assert.Same(ex, Api.Static_Exception);
			Assert.Contains("WriteTag: System.ArgumentException: " + ex.Message, LogText());
		}

		[Fact]
		public void DetailedLogWritesPerEventLinesOnlyWhileOn()
		{
			Call("ConnectReader", url);
			Assert.DoesNotContain("ReaderFound: url=«" + url + "»", LogText());

			((IReflect)addIn).InvokeMember("Static_DetailedLog", BindingFlags.SetProperty, null, addIn, new object[] { true }, null, null, null);
			Call("ConnectReader", url);
			Assert.Contains("ReaderFound event", LogText());
			Assert.Contains("ReaderFound: url=«" + url + "»", LogText());
		}

		[Fact]
		public void EventsAreDroppedWhileTheHostHasGivenNoEventSink()
		{
			Api.Static_DetailedLog = true;
			// The plain object given to Init is not an IAsyncEvent. The detailed log is on so that
			// the dropped event is logged.
			addIn.Init(new object());
			Call("ConnectReader", url);

			Assert.Empty(recorder.Events);
			Assert.Contains("Application.AsyncEvent is null!", LogText());
		}

		[Fact]
		public void DoneDisconnectsAllReaders()
		{
			Call("ConnectReader", url);
			recorder.Events.Clear();
			// Done is expected to raise a status change for each connected reader; afterwards the
			// url is no longer usable, and StopLookup throws.
			addIn.Done();

			Assert.Contains("CleverenceRFID|ИзменениеСтатусаСчитывателя|" + url, recorder.Events);
			Assert.Throws<InvalidOperationException>(() => Call("StopLookup", url));
		}
	}
}
