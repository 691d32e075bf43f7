namespace _1C
{
	/// <summary>
	/// Holds the host's event sink once Init has handed it over; null until then, or when the host's
	/// connection has none.
	/// </summary>
	public static class Application
	{
		public static IAsyncEvent AsyncEvent { get; set; }
	}
}
