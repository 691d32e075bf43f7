// Stand-in for the event types of the RFID API library that the add-in wraps: the add-in's code
// subscribes to these; the simulated readers in RfidReader.cs raise them.
namespace Cleverence.RFID
{
	public delegate void RfidReadEventHandler(object sender, RfidReadEventArgs e);

	public delegate void RfidWriteEventHandler(object sender, RfidWriteEventArgs e);

	public delegate void LookupTagsEndedEventHandler(object sender, LookupTagsEndedEventArgs e);

	public delegate void ReaderFoundEventHandler(RfidReader reader);

	public delegate void RfidReaderStatusСhanged(string readerUrl);

	public enum LookupTagsEndType
	{
		TimeIsUp,
		Aborted,
		Exception
	}

	public class RfidReadEventArgs : System.EventArgs
	{
		public RfidReadEventArgs(RfidTag[] tags)
		{
			Tags = tags;
		}

		public RfidTag[] Tags { get; private set; }
	}

	public class RfidWriteEventArgs : System.EventArgs
	{
		public RfidWriteEventArgs(string oldTagId, string newTagId)
		{
			OldTagId = oldTagId;
			NewTagId = newTagId;
		}

		public string OldTagId { get; private set; }

		public string NewTagId { get; private set; }
	}

	public class LookupTagsEndedEventArgs : System.EventArgs
	{
		public LookupTagsEndedEventArgs(LookupTagsEndType type)
		{
			Type = type;
		}

		public LookupTagsEndType Type { get; private set; }
	}
}
