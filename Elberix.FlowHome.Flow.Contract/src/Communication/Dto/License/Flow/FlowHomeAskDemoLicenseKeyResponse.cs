/*
 * Answers a demo licence key request; it carries no fields.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskDemoLicenseKeyResponse
    {
    }
}
