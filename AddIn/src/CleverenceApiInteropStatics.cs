/*
 * Exposes the API class's static detailed-log flag and stores exceptions in its static exception
 * slot.
 */
using System;

using Interop = Cleverence.RFID.Api;

namespace AddIn
{
	public class CleverenceApiInteropStatics : CleverenceInteropStatics
	{
		public override bool DetailedLog
		{
			get
			{
				return Interop.Static_DetailedLog;
			}
		}

		public override void SetStaticException(Exception ex)
		{
			Interop.Static_Exception = ex;
		}
	}
}
