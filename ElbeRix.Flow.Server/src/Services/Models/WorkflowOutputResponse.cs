/*
 * Wraps a workflow output value so it can be sent as a response. Write streams the Trinket to the
 * caller's stream with a MIME type derived from the stored file type, and TryClean then runs an
 * optional cleanup callback. The file type, the file name and the callback may each be null, as
 * the one-argument constructor shows.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Services.Models
{
    public class WorkflowOutputResponse
    {
        private readonly Trinket _output;
        private readonly string _fileType;
        private readonly Func<ValueTask> _cleanup;
        public string FileName { get; }
        public string ContentType => _fileType.ResolveMimeType();

        /// <summary>
        /// A single binary value without file type or name: sent as application/octet-stream, without
        /// a file name.
        /// </summary>
        public WorkflowOutputResponse(Trinket output) : this(output, null, null)
        {
        }

        public WorkflowOutputResponse(Trinket output, string fileType, string fileName, Func<ValueTask> cleanup = null)
        {
            _output = output;
            _fileType = fileType;
            _cleanup = cleanup;
            FileName = fileName;
        }

        public Task Write(Stream stream) => _output.WriteResponse(stream, ContentType);
        public async ValueTask TryClean()
        {
            try
            {
                // Cleanup is optional, and any exception it throws is caught and dropped, so
                // calling TryClean never fails the caller.
                if (_cleanup != null)
                    await _cleanup();
            }
            catch
            {
            }
        }
    }
}
