using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Hirez.Patcher.Data;

namespace Hirez.Patcher
{
    /// <summary>
    /// One product's state, in a file named by its product ID in the state folder.
    /// </summary>
    public class SingleProductState
    {
        public int ProductId;
        /// <summary>
        /// Null in a new state.
        /// </summary>
        public Product TheProduct;
        public bool Use64;
        public bool MinimizeToTray;
        public string CommandLineExtras = "";
        /// <summary>
        /// The launcher's language, by its English name.
        /// </summary>
        public string Language = "English";
        public List<int> SubscribedDLC = new List<int>();

        /// <summary>
        /// True when no file held the state.
        /// </summary>
        [XmlIgnore]
        public bool IsNew = true;
        private string FileName;

        public static SingleProductState LoadFromFile(int productId, string stateFolder)
        {
            string file = Path.Combine(stateFolder, productId.ToString());
            SingleProductState state;
            if (File.Exists(file))
            {
                state = XmlStateFile.Load<SingleProductState>(file);
                state.IsNew = false;
            }
            else
            {
                state = new SingleProductState();
                state.ProductId = productId;
            }
            state.FileName = file;
            return state;
        }

        public void Save()
        {
            XmlStateFile.Save(FileName, this);
            IsNew = false;
        }
    }
}
