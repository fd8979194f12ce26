/*
 * Common base for schema elements: each has a Name and a Copy that every concrete subclass must
 * define.
 */
using System.Diagnostics;

namespace ElbeRix.Flow.WsRuntime.WsElements
{
    [DebuggerDisplay("Type {GetType().Name}, Name {Name}")]
    public abstract class WsElement
    {
        public string Name { get; set; }

        protected WsElement()
        {
        }

        public abstract WsElement Copy();
    }
}
