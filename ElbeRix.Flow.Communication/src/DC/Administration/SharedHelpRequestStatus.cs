/*
 * Lists help request states with aliases: SentBack and Completed are 2, Retried and Done are 3,
 * RetriedWithError and Failed are 4, then Resolved 5 up to SessionWasClosed 8.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public enum SharedHelpRequestStatus
    {
        New,
        InProgress,
        SentBack,
        /// <summary>
        /// Because aliases share a value, a check against Completed also matches SentBack.
        /// </summary>
        Completed = SentBack,
        Retried,
        Done = Retried,
        RetriedWithError,
        Failed = RetriedWithError,
        Resolved,
        CancelledByAdministrator,
        CancelledByUser,
        SessionWasClosed
    }
}
