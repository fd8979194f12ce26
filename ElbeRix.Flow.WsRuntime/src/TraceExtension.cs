/*
 * SOAP extension that captures the request and response message of each proxy call, keeps the
 * latest of each in static fields and can write them to XML files. ChainStream swaps the transport
 * stream for a MemoryStream. After serialization the request is read from that buffer, logged and
 * copied on to the real stream. Before deserialization the response is copied from the real stream
 * into the buffer, logged and rewound for the deserializer. TraceExtensionAttribute on a proxy
 * method activates it and carries its settings.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;

namespace ElbeRix.Flow.WsRuntime
{
    public class TraceExtension : SoapExtension, ILoggingConfiguration
    {
        /// <summary>
        /// These are static, so all instances and threads write the same two fields and only the
        /// most recent messages remain.
        /// </summary>
        public static string LastRequest;
        public static string LastResponse;

        private Stream oldStream;
        private Stream newStream;

        public override void ProcessMessage(SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.BeforeSerialize:
                    break;
                case SoapMessageStage.AfterSerialize:
                    WriteOutput(message);
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    WriteInput(message);
                    break;
                case SoapMessageStage.AfterDeserialize:
                    break;
                default:
                    throw new Exception("invalidstage");
            }
        }

        public bool LogRequests { get; private set; }
        public bool LogResponses { get; private set; }
        public string LogFilePath { get; private set; }

        /// <summary>
        /// The returned MemoryStream is what the serializer writes to and the deserializer reads
        /// from. The original stream is kept for copying in both directions.
        /// </summary>
        public override Stream ChainStream(Stream stream)
        {
            oldStream = stream;
            newStream = new MemoryStream();
            return newStream;
        }

        /// <summary>
        /// The per-method attribute itself becomes the initializer passed to Initialize.
        /// </summary>
        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return attribute;
        }

        public override object GetInitializer(Type webServiceType)
        {
            return new TraceExtensionAttribute();
        }

        public override void Initialize(object initializer)
        {
            // A null initializer leaves both flags false, so nothing is written to disk.
            if(initializer == null)
                return;

            var soapExtensionAttribute = (TraceExtensionAttribute)initializer;
            LogRequests = soapExtensionAttribute.LogRequestMessage;
            LogResponses = soapExtensionAttribute.LogResponseMessage;
            LogFilePath = soapExtensionAttribute.LogFilePath;

            // A missing or null directory turns file logging off instead of making each call fail.
            if (!Directory.Exists(LogFilePath))
            {
                LogRequests = false;
                LogResponses = false;
            }
        }

        private void WriteOutput(SoapMessage message)
        {
            // Rewinds first because the serializer left the position at the end of the request.
            newStream.Position = 0;
            var lastRequest = new StreamReader(newStream).ReadToEnd();
            if (LogRequests)
            {
                // The round-trip o timestamp contains colons, which Windows file names do not
                // allow, so they become underscores: a method Create gives
                // Create_<timestamp>_Request.xml.
                var fileName = message.MethodInfo.Name + "_" + DateTime.Now.ToString("o").Replace(":", "_") + "_Request.xml";
                using (var fs = File.OpenWrite(Path.Combine(LogFilePath, fileName)))
                using (var w = new StreamWriter(fs, Encoding.UTF8))
                    w.WriteLine(lastRequest);
            }

            LastRequest = lastRequest;
            // Rewinds again so that Copy sends the whole request on to the network stream.
            newStream.Position = 0;
            Copy(newStream, oldStream);
        }

        private void WriteInput(SoapMessage message)
        {
            // The response is pulled from the network into the buffer first, because the
            // deserializer will read the buffer.
            Copy(oldStream, newStream);
            newStream.Position = 0;
            var lastResponse = new StreamReader(newStream).ReadToEnd();

            if (LogResponses)
            {
                var fileName = message.MethodInfo.Name + "_" + DateTime.Now.ToString("o").Replace(":", "_") + "_Response.xml";
                using (var fs = File.OpenWrite(Path.Combine(LogFilePath, fileName)))
                using (var w = new StreamWriter(fs, Encoding.UTF8))
                    w.WriteLine(lastResponse);
            }

            LastResponse = lastResponse;
            newStream.Position = 0;
        }

        /// <summary>
        /// Copies all text and appends a newline. The reader and writer are not disposed, because
        /// disposing them would close the wrapped streams that are still in use.
        /// </summary>
        static void Copy(Stream from, Stream to)
        {
            TextReader reader = new StreamReader(from);
            TextWriter writer = new StreamWriter(to);
            writer.WriteLine(reader.ReadToEnd());
            writer.Flush();
        }
    }

    /// <summary>
    /// The generated proxy code applies this attribute. ExtensionType links it to TraceExtension,
    /// and Initialize reads its three settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TraceExtensionAttribute : SoapExtensionAttribute
    {
        public override Type ExtensionType
        {
            get
            {
                return typeof(TraceExtension);
            }
        }

        public override int Priority { get; set; }
        public string LogFilePath { get; set; }
        public bool LogRequestMessage { get; set; }
        public bool LogResponseMessage { get; set; }
    }
}
