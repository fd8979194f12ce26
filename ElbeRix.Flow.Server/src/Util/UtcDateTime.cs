using System;

namespace ElbeRix.Flow.Server.Util
{
  /// <summary>
  /// Stores a point in time as Universal time (UTC) and converts it to local time on request.
  /// </summary>
  public struct UtcDateTime
  {
    private readonly DateTime dateTime;

    public UtcDateTime(DateTime dateTime)
    {
      // Unspecified kinds are assumed local by ToUniversalTime, so they are shifted by the server
      // offset.
      this.dateTime = dateTime.ToUniversalTime();
    }

    public static UtcDateTime Now()
    {
      return new UtcDateTime(DateTime.UtcNow);
    }

    public DateTime ToDateTimeLocal()
    {
      // Converts using the server's time zone at the moment of the call.
      return dateTime.ToLocalTime();
    }

    public DateTime ToDateTimeUniversal()
    {
      return dateTime;
    }
  }
}
