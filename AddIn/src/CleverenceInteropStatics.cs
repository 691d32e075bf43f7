using System;

namespace AddIn
{
	/// <summary>
	/// Settings and state shared by all add-in instances; Instance is set before the first one is
	/// made.
	/// </summary>
	public abstract class CleverenceInteropStatics
	{
		public static CleverenceInteropStatics Instance { get; set; }

		public abstract bool DetailedLog { get; }

		public abstract void SetStaticException(Exception ex);
	}
}
