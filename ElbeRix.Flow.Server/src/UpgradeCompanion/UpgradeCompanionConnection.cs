/*
 * Posts an UpdateDto as JSON to the ingest endpoint below the configured base address, with the
 * server license's id, key and installation key as request headers. TryUpdate turns every outcome
 * into a bool. It returns true only for a success status whose body is exactly "Success", and
 * false for any other body, an error status or an exception.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Classic.Upgrade.Companion.Models;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.UpgradeCompanion
{
  public class UpgradeCompanionConnection : IUpgradeCompanionConnection
  {
    private readonly IServerLicense _license;
    private readonly JsonDotNetSerializer _serializer;
    private readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate });
    private readonly string _baseAddress;

    public UpgradeCompanionConnection(string baseAddress, IServerLicense license, JsonDotNetSerializer serializer)
    {
      _baseAddress = baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/";
      _license = license;
      _serializer = serializer;
    }

    public async Task<bool> TryUpdate(UpdateDto entry)
    {
      try
      {

        var content = _serializer.Serialize(entry);
        var uri = new Uri(new Uri(_baseAddress), "ingest");
        var request = new HttpRequestMessage(HttpMethod.Post, uri)
        {
          Content = new StringContent(content, Encoding.UTF8, "application/json")
        };

        request.Headers.TryAddWithoutValidation("LicenseId", _license.LicenseId.ToString());
        request.Headers.TryAddWithoutValidation("LicenseKey", _license.LicenseKey);
        request.Headers.TryAddWithoutValidation("InstallationKey", _license.InstallationKey.ToString());

        var response = await _httpClient.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync() == "Success";
      }
      catch
      {
        return false;
      }
    }
  }
}
