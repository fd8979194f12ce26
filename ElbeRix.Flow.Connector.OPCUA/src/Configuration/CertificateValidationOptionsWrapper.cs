/*
 * Bit flags for certificate validation that are combined with OR, e.g. SuppressCertificateExpired
 * | SuppressRevocationStatusUnknown = 9; ValidationOptionsEditor checkbox tags hold these numbers.
 */
using System;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// Options for opc-certificate validation.
    /// </summary>
    [Flags]
    public enum CertificateValidationOptionsWrapper
	{
        Default = 0,
        SuppressCertificateExpired = 1,
        SuppressHostNameInvalid = 2,
        SuppressRevocationStatusUnknown = 8,
        CheckRevocationStatusOnline = 16,
        CheckRevocationStatusOffline = 32,
        TreatAsInvalid = 64,
    } ;
}
