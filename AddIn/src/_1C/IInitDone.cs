namespace _1C
{
	/// <summary>
	/// The host calls Init with its connection object after it creates the add-in, and Done before
	/// it unloads it.
	/// </summary>
	public interface IInitDone
	{
		void Init(object connection);

		void Done();
	}
}
