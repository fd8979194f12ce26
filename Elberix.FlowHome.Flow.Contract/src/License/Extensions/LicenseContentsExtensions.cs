using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License.Extensions
{
    /// <summary>True for a customer (not a demo or test) licence; false when there are no contents.</summary>
    public static class LicenseContentsExtensions
    {
        public static bool IsCustomer<T>(this LicenseContents<T> contents) where T : new() =>
            contents != null && string.Equals(contents.LicenseType, "Customer", StringComparison.OrdinalIgnoreCase);
    }
}
