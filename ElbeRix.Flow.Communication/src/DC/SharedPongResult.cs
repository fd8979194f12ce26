/*
 * Declares a class with no members, so a result of this type carries no data.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedPongResult
    {
    }
}
