/*
 * Copies the variables used by the step being debugged to the clipboard as one XML paste bucket.
 * Both public methods reach the debug listener through the session's debugger dockable and act
 * only when the listener's current item has the given item's identity. GetRequiredVariables maps
 * that item to its first source workflow step and reads each variable the step uses from the
 * current trinket space. It turns each variable into script-task paste bucket XML, merges the
 * pieces and passes the text to the clipboard delegate given to the constructor.
 */
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.DebugClient;
using ElbeRix.Flow.Designer.DebugClient.TrinketHandler;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Trinkets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DebuggingState = ElbeRix.Flow.Designer.Debugging.DebugState;
namespace ElbeRix.Flow.Designer.Debugging
{
    public class RequiredVariablesService : IRequiredVariablesService
    {
        private readonly Action<string> _setToClipboard;

        public RequiredVariablesService(Action<string> setToClipboard)
        {
            _setToClipboard = setToClipboard;
        }
        /// <summary>
        /// Returns true only when the given item is the current item and either the session is
        /// Running or the current item is a UserTaskItem, in which case any state is accepted.
        /// </summary>
        public bool IsAvailable(BoundedItem item, DebugSession debugSession, ObjectCanvas objectCanvas)
        {
            if (debugSession == null)
                return false;
            if (objectCanvas == null)
                return false;
            var debugListener = debugSession.DebuggerDockable?.GetDebugListenerOrNull();
            if (debugListener == null)
                return false;


            if (debugListener.DebugState == DebuggingState.Running &&
                debugListener.CurrentItem.Identity == item.Identity)
                return true;
            else if ((debugListener.CurrentItem is UserTaskItem) && debugListener.CurrentItem.Identity == item.Identity)
                return true;
            return false;
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await and sets the
        /// clipboard later, so callers cannot await it.
        /// </summary>
        public async void GetRequiredVariables(BoundedItem item, DebugSession debugSession, ObjectCanvas objectCanvas)
        {

            if (debugSession == null || objectCanvas == null)
                return;

            var debugListener = debugSession.DebuggerDockable?.GetDebugListenerOrNull();
            if (debugListener == null)
                return;



            if (debugListener.CurrentItem.Identity != item.Identity)
                return;

            var workflowStep = debugSession.Compiled.GetSourceMappings(debugListener.CurrentItem).FirstOrDefault();
            if (workflowStep == null)
                return;

            IEnumerable<string> parameterNames = workflowStep.GetNamesOfUsedVariables();

            IntersectingTrinketSpace variables = new IntersectingTrinketSpace(debugListener.CurrentTrinketSpace, parameterNames);

            var buckets = new List<string>();
            int index = 0;
            // The names are copied to a list first, so the enumeration is not held open across the
            // awaited reads.
            foreach (var varName in variables.Names.ToList())
            {
                var trinket = await variables.Read(varName);
                var trinketHandler = DebugClientTrinketHandlerFactory.GetHandler(new Engine.Runtime.Data.NamedTrinket(varName, trinket), null, null, null);
                // The index grows by 2 before each call, so the first variable gets startIndex 2,
                // the second 4, and the third 6.
                buckets.Add(await trinketHandler.ToScriptTaskPasteBucketXml(startIndex: index += 2));
            }

            string variablesForClipboard = CombineBuckets(buckets);

            // When no variables are found, CombineBuckets returns null and the delegate receives
            // null.
            _setToClipboard.Invoke(variablesForClipboard);

        }
        /// <summary>
        /// A single bucket is returned without parsing. With several, the first document is the
        /// base, and every node under each later root's Elements element is appended to the base's
        /// Elements in order. For example, three buckets of two elements each yield one document
        /// with six. Every bucket must have an Elements child under its root.
        /// </summary>
        private string CombineBuckets(List<string> buckets)
        {
            if (buckets.Count == 0)
            {
                return null; // No data to process
            }

            if (buckets.Count == 1)
            {
                return buckets.FirstOrDefault(); // Return the only bucket as is
            }

            // Parse the first document and use it as the base
            var baseDocument = XDocument.Parse(buckets[0]);
            var baseElements = baseDocument.Root.Element("Elements");

            // Merge the rest of the documents' elements into the base document
            for (int i = 1; i < buckets.Count; i++)
            {
                var currentDocument = XDocument.Parse(buckets[i]);
                var currentElements = currentDocument.Root.Element("Elements");

                foreach (var element in currentElements.Nodes())
                {
                    baseElements.Add(element);
                }
            }

            // Return the merged document as a string
            return baseDocument.ToString();
        }
    }
}
