/*
 * Holds the enum of job scheduler back ends and a helper that parses a string into any enum type,
 * returning the given fallback when the text is null, empty or not parseable.
 */
using System;

namespace ElbeRix.Flow.Server.IISService
{
    public static class JobFactoryEnums
    {
        public const string SERVER_JOBS_BOOTSTRAPPER_SOURCE = "ServerJobsBootstrapperSource";

        public static T EnumDataSource<T>(string enumParameter, T fallbackValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            if (!string.IsNullOrEmpty(enumParameter))
            {
                T value = fallbackValue;
                // This TryParse overload is case-sensitive and also accepts numbers, so "Hangfire"
                // and "1" give Hangfire while "hangfire" gives the fallback.
                if (!Enum.TryParse(enumParameter, out value))
                {
                    return fallbackValue;
                }
                else
                {
                    return value;
                }
            }
            else
            {
                return fallbackValue;
            }
        }

        public enum JobsBootStrapperTypes
        {
            Quartz = 0,
            Hangfire = 1
        }       
    }
}
