/*
 * Checks the URL-shortener connector against a local service whose base address comes from an
 * appSetting. The test copies the current configuration file, adds UrlShortenerBaseAddress to its
 * appSettings and creates a second application domain that uses the copy. Runner is a
 * MarshalByRefObject created inside that domain, so its calls read that setting. Each Call builds
 * a method description for one method, turns it into step XML and runs it synchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.Google;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using UrlShortener;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class GoogleTests
    {
        /// <summary>Runs steps in an application domain whose config file holds the appSetting, as the server's Web.config would.</summary>
        public class Runner : MarshalByRefObject
        {
            /// <summary>A step calling one URL-shortener method with the URL as a constant, stored and parsed as the Studio and server do.</summary>
            public string Call(string method, string parameter, string url)
            {
                // The description names the declaring type, the method and one string parameter.
                // Its single input is a constant, so the run gets an empty value dictionary.
                var operation = new AssemblyMethodDescription(method, method, false)
                {
                    DeclaringTypeName = typeof(GoogleAPI.URLShortener).FullName,
                    MethodName = method,
                    ParameterTypeNames = new[] { typeof(string).FullName },
                    Inputs = new List<InputParameterDescription> { new InputParameterDescription(parameter, parameter, true) { RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Constant, Value = url } } },
                };
                // The call blocks on the task and returns a plain string, a value that can cross
                // the domain boundary.
                return ConnectorRun.Run(new GoogleConnector(), new MethodCallTask(operation, null, null).ToXml(), new Dictionary<string, Trinket>()).GetAwaiter().GetResult().ToString();
            }
        }

        [Fact]
        public void ShortensAndExpandsThroughTheConfiguredService()
        {
            var baseAddress = $"http://127.0.0.1:{ConnectorRun.FreePort()}/urlshortener/v1/url";
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            var appSettings = config.Root.Element("appSettings");
            // If the file has no appSettings element, one is added as the root's first child.
            if (appSettings == null) config.Root.AddFirst(appSettings = new XElement("appSettings"));
            appSettings.Add(new XElement("add", new XAttribute("key", "UrlShortenerBaseAddress"), new XAttribute("value", baseAddress)));
            var configFile = Path.GetTempFileName();
            config.Save(configFile);
            // The new domain keeps the same base directory to load the same assemblies, but reads
            // the modified configuration file.
            var domain = AppDomain.CreateDomain("google", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                using (UrlShortenerService.Start(baseAddress))
                {
                    var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                    var shortUrl = runner.Call("ShortenUrl", "urlToShorten", "https://example.org/a/long/path");
                    // A short URL is expected to lie under the base address.
                    Assert.StartsWith(baseAddress + "/", shortUrl);
                    Assert.Equal("https://example.org/a/long/path", runner.Call("ExpandUrl", "urlToExpand", shortUrl));
                    // An unknown short URL gives the text Shortening failed as the result instead
                    // of an exception.
                    Assert.Equal("Shortening failed", runner.Call("ExpandUrl", "urlToExpand", baseAddress + "/unknown"));
                }
            }
            finally
            {
                // The domain is unloaded before its configuration file is deleted.
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }
    }
}
