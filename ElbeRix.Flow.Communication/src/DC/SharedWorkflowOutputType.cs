/*
 * Lists the workflow output kinds; NotDefined aliases None, the zero default.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedWorkflowOutputType
    {
        None,
        NotDefined = None,
        File,
        Stream
    }
}
