using System.Collections.Generic;

namespace Hirez.Patcher
{
    /// <summary>
    /// What the discovery server answers for a product.
    /// </summary>
    public class DiscoveryData
    {
        public bool Success;
        /// <summary>
        /// The arguments the game is started with.
        /// </summary>
        public string CommandLine;
        /// <summary>
        /// The game's languages, by their English names.
        /// </summary>
        public List<string> Languages;
    }
}
