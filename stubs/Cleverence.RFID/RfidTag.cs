// Stand-in for the tag and command types of the RFID API library that the add-in wraps.
namespace Cleverence.RFID
{
	/// <summary>
	/// The command that a lookup was started for.
	/// </summary>
	public class RfidCommand
	{
		public RfidCommand(string id)
		{
			Id = id;
		}

		public string Id { get; private set; }
	}

	/// <summary>
	/// A tag seen by a reader; Command is null when the lookup had no command id.
	/// </summary>
	public class RfidTag
	{
		public RfidTag(string tagId, string readerUrl, RfidCommand command)
		{
			TagId = tagId;
			ReaderUrl = readerUrl;
			Command = command;
		}

		public string TagId { get; private set; }

		public string ReaderUrl { get; private set; }

		public RfidCommand Command { get; private set; }
	}
}
