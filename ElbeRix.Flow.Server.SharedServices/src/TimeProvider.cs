/*
 * Returns the machine's local current time through the ITimeProvider interface.
 */
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
	public class TimeProvider : ITimeProvider
	{
		public DateTime Now()
		{
			return DateTime.Now;
		}
	}
}
