namespace _1C
{
	/// <summary>
	/// The host's event sink: each call delivers one external event to the host.
	/// </summary>
	public interface IAsyncEvent
	{
		void ExternalEvent(string source, string message, string data);
	}
}
