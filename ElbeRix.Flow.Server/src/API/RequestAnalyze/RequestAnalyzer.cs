/*
 * Decides whether a request comes from the internal network. It gathers the client address, each
 * entry of X-Forwarded-For and a REMOTE_ADDR header into one list. Every entry must then be a
 * private or loopback address, or appear without its port on the configured exception list.
 * Because the list is an instance field cleared at the start of each check, one analyzer must not
 * check two requests at the same time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace ElbeRix.Flow.Server.API.RequestAnalyze
{
    public class RequestAnalyzer
    {
        private readonly List<string> hostNameOrAddressList = new List<string>();

        public bool IsInternalNetworkRequest(HttpRequestBase request, IServerConfiguration serverConfiguration)
        {
            // Clearing first keeps addresses from an earlier request out of this check.
            hostNameOrAddressList.Clear();

            TryAddToList(request?.UserHostAddress);
            TryAddManyInlineToList(request?.Headers["X-Forwarded-For"]);
            TryAddToList(request?.Headers["REMOTE_ADDR"]);

            return DoAllMeetRequirements(serverConfiguration);
        }

        private void TryAddToList(string hostNameOrAddress)
        {
            if (string.IsNullOrEmpty(hostNameOrAddress)) return;

            hostNameOrAddressList.Add(hostNameOrAddress.Trim());
        }

        private void TryAddManyInlineToList(string hostNameOrAddressInline)
        {
            if (string.IsNullOrEmpty(hostNameOrAddressInline)) return;

            // Each comma-separated forwarded entry is trimmed, and empty ones are dropped by
            // TryAddToList.
            hostNameOrAddressInline.Split(',').ToList().ForEach(x => { TryAddToList(x.Trim()); });
        }

        private bool DoAllMeetRequirements(IServerConfiguration serverConfiguration)
        {
            // A single entry that fails both tests makes the whole request count as external.
            return hostNameOrAddressList.All(hostNameOrAddress => 
                MatchLocalNetworkPatterns(hostNameOrAddress) || IsOnBlockExceptList(hostNameOrAddress, serverConfiguration));
        }

        private static bool MatchLocalNetworkPatterns(string hostNameOrAddress)
        {
            // The regular expression covers the 172.16 to 172.31 block, so 172.20.x.x matches and
            // 172.32.x.x does not. The other checks are plain prefix or exact-text comparisons.
            return hostNameOrAddress.StartsWith("127.")
                   || hostNameOrAddress.StartsWith("192.168.")
                   || Regex.IsMatch(hostNameOrAddress, @"^172\.(1[6,7,8,9]|2\d|3[0,1])\.")
                   || hostNameOrAddress.StartsWith("10.")
                   || hostNameOrAddress.Equals("::1")
                   || hostNameOrAddress.Equals("localhost");
        }

        private bool IsOnBlockExceptList(string hostNameOrAddress, IServerConfiguration serverConfiguration)
        {
            // Only the text before the first colon is compared, so an entry like host:8080 is
            // checked as host. A missing exception list yields false.
            return serverConfiguration.BlockFlowStudioRequestsOutsideLocalNetworkExcept
                       ?.Contains(hostNameOrAddress.Split(':')[0]) ?? false;
        }
    }
}
