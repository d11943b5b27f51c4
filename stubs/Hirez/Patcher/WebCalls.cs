using System;
using System.Collections.Generic;
using System.Linq;

namespace Hirez.Patcher
{
    /// <summary>
    /// Stand-in for the discovery server: answers from the product's manifest in the patch source
    /// (its CommandLine and Languages settings).
    /// </summary>
    public static class WebCalls
    {
        public static DiscoveryData GetDiscoveryData(int gameId, int productId, string version)
        {
            DiscoveryData data = new DiscoveryData();
            Dictionary<string, string> manifest = PatcherEngine.ReadManifest(PatcherEngine.ReadConfig("PatchSource"), productId);
            if (null != manifest)
            {
                string value;
                data.CommandLine = manifest.TryGetValue("CommandLine", out value) ? value : "";
                data.Languages = manifest.TryGetValue("Languages", out value) ? value.Split(',').Select(language => language.Trim()).ToList() : new List<string>();
                data.Success = true;
            }
            return data;
        }
    }
}
