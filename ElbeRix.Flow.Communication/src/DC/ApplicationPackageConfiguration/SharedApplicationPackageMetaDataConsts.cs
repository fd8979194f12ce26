/*
 * Declares an empty class with no members.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageMetaDataConsts
    {
    }
}
