namespace ElbeRix.Flow.Connector.Siox
{
    /// <summary>
    /// Line error and break condition flags describing the state of the
    /// SIOX serial line.
    /// </summary>
    public enum LineState
    {
        /// <summary>
        /// A break condition has been detected on the serial line.
        /// </summary>
        LS_BREAK = 0x0010,

        /// <summary>
        /// A framing error has occurred on the serial line.
        /// </summary>
        LS_FRAMING_ERROR = 0x0008,

        /// <summary>
        /// A parity error has occurred on the serial line.
        /// </summary>
        LS_PARITY_ERROR = 0x0004,

        /// <summary>
        /// An overrun error has occurred on the serial line.
        /// </summary>
        LS_OVERRUN = 0x0002,

        /// <summary>
        /// Data is present on the serial line.
        /// </summary>
        LS_DATA = 0x0001,
    }

    /// <summary>
    /// COM-port modem status flags, reporting the current state of the RS-232
    /// modem-control signals.
    /// </summary>
    public enum ModemState
    {
        /// <summary>
        /// Data Carrier Detect is active.
        /// </summary>
        MS_DCD = 0x0080,

        /// <summary>
        /// Ring Indicator is active.
        /// </summary>
        MS_RI = 0x0040,

        /// <summary>
        /// Data Set Ready is active.
        /// </summary>
        MS_DSR = 0x0020,

        /// <summary>
        /// Clear To Send is active.
        /// </summary>
        MS_CTS = 0x0010,

        /// <summary>
        /// Data Carrier Detect has changed.
        /// </summary>
        MS_DCD_CHG = 0x0008,

        /// <summary>
        /// Ring Indicator has changed.
        /// </summary>
        MS_RI_CHG = 0x0004,

        /// <summary>
        /// Data Set Ready has changed.
        /// </summary>
        MS_DSR_CHG = 0x0002,

        /// <summary>
        /// Clear To Send has changed.
        /// </summary>
        MS_CTS_CHG = 0x0001,
    }

    /// <summary>
    /// Return codes reported by scanner status queries.
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// The scanner is silent.
        /// </summary>
        SR_SILENT = 1,

        /// <summary>
        /// A bus failure was reported for the scanner.
        /// </summary>
        SR_BUS_FAIL = 2,

        /// <summary>
        /// The SIOX bus handle is invalid.
        /// </summary>
        SR_BAD_BUS_HANDLE = 3,

        /// <summary>
        /// The requested feature is not supported.
        /// </summary>
        SR_NOT_SUPPORTED = 4,

        /// <summary>
        /// The line appears to be short-circuited.
        /// </summary>
        SR_SHORTED = 5,

        /// <summary>
        /// A general scanner error was reported.
        /// </summary>
        SR_ERROR = 6,

        /// <summary>
        /// A double condition was reported.
        /// </summary>
        SR_DOUBLE = 7,
    }
}
