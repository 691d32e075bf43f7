// Stand-in for the 1C host: it does the host's part and no more. It creates the add-in, hands it a
// connection that prints each event, calls the add-in's members by name as the host does, and
// unloads it with Done.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

using _1C;

namespace AddInHost
{
	class Connection : IAsyncEvent
	{
		public readonly AutoResetEvent LookupEnded = new AutoResetEvent(false);

		public void ExternalEvent(string source, string message, string data)
		{
			Console.WriteLine(source + " | " + message + " | " + data);
			if (message == "ЧтениеОкончено") LookupEnded.Set();
		}
	}

	class Program
	{
		static object Call(IReflect addIn, string name, params object[] args)
		{
			return addIn.InvokeMember(name, BindingFlags.InvokeMethod, null, addIn, args, null, null, null);
		}

		static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: AddInHost FIELD_FILE NEW_TAG_ID");
				return;
			}
			Console.OutputEncoding = new UTF8Encoding(false);
			string url = Path.GetFullPath(args[0]);
			Connection connection = new Connection();
			AddIn.CleverenceRFID addIn = new AddIn.CleverenceRFID();
			addIn.Init(connection);

			Call(addIn, "ConnectReader", url);
			Call(addIn, "LookupTags", url, 300, "CMD1");
			connection.LookupEnded.WaitOne();
			Call(addIn, "LookupTags", url, 300, "");
			connection.LookupEnded.WaitOne();
			Call(addIn, "LookupTags", url, 60000, "CMD2");
			Call(addIn, "StopLookup", url);
			connection.LookupEnded.WaitOne();
			Call(addIn, "WriteTag", url, File.ReadLines(url).First(line => line.Trim().Length > 0).Trim(), args[1]);
			try
			{
				Call(addIn, "ConnectReader", url + ".missing");
			}
			catch (Exception ex)
			{
				Console.WriteLine("ConnectReader failed: " + ex.Message);
			}
			addIn.Done();
		}
	}
}
