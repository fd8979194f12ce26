/*
 * A cached connector editor UI, with its file name, version and compression flag held beside it.
 * The two methods convert between this cache entry and a SharedConnectorTaskUI.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorUiCache
    {
        public string FileName { get; set; }
        public string Version { get; set; }
        public bool IsCompressed { get; set; }
        public SharedConnectorTaskUI Editor { get; set; }

        /// <summary>
        /// Editor holds the same taskUi object that was passed in, not a copy.
        /// </summary>
        public static SharedConnectorUiCache FromSharedConnectorTaskUI(SharedConnectorTaskUI taskUi) =>
            new SharedConnectorUiCache { FileName = taskUi.FileName, Version = taskUi.Version, IsCompressed = taskUi.IsCompressed, Editor = taskUi };

        /// <summary>The cached editor with the cached file name, version and compression.</summary>
        public SharedConnectorTaskUI ToSharedConnectorTaskUI()
        {
            // Returns the cached Editor itself with its three fields overwritten, so the cached
            // object changes too; a null Editor gives a new object with only these three fields
            // set.
            var taskUi = Editor ?? new SharedConnectorTaskUI();
            taskUi.FileName = FileName;
            taskUi.Version = Version;
            taskUi.IsCompressed = IsCompressed;
            return taskUi;
        }
    }
}
