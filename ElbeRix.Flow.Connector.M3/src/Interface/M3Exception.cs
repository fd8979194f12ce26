/*
 * Carries the MvxSock return code alongside the error text so callers can tell failures apart, for
 * example Query's code 8 for an empty result, while message and inner exception go to the base
 * Exception.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.M3.Interface;

public class M3Exception : Exception
{
    #region Construction

    public M3Exception(int code)
    {
        Init(code);
    }

    public M3Exception(int code, string message)
        : base(message)
    {
        Init(code, message);
    }

    public M3Exception(int code, string message, Exception innerException)
        : base(message, innerException)
    {
        Init(code, message, innerException);
    }

    public M3Exception(int code, SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        Init(code);
    }

    #endregion

    #region Public properties

    public int Code { get; private set; }

    #endregion

    #region Utility methods for subclasses

    /// <summary>
    /// Stores only the code; message and innerException were already passed to the base
    /// constructors.
    /// </summary>
    void Init(int code, string message = null, Exception innerException = null)
    {
        this.Code = code;
    }

    #endregion
}
