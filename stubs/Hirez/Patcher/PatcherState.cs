/*
 * Loads the XML product list and marks a state new when its file is missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Hirez.Patcher.Data;

namespace Hirez.Patcher
{
    /// <summary>
    /// The older (V5) patch service's state: one file for all its products.
    /// </summary>
    public class PatcherState
    {
        public List<Product> Products = new List<Product>();

        [XmlIgnore]
        public bool IsNew = true;

        [XmlIgnore]
        public Dictionary<int, Product> ProductDictionary
        {
            get { return Products.ToDictionary(product => product.Id); }
        }

        public static PatcherState LoadFromFile(string file)
        {
            if (!File.Exists(file))
            {
                return new PatcherState();
            }
            PatcherState state = XmlStateFile.Load<PatcherState>(file);
            state.IsNew = false;
            return state;
        }
    }
}
