/*
 * A language with a code and a name, usable wherever the engine's IWorkflowLanguage is expected.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedLanguage : ElbeRix.Flow.Engine.Model.IWorkflowLanguage
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
