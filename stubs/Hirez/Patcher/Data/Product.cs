namespace Hirez.Patcher.Data
{
    public class Product
    {
        public int Id;
        public string Name = "";
        /// <summary>
        /// The installed version, empty when the product is not installed.
        /// </summary>
        public string Version = "";

        public override string ToString()
        {
            return Name + " (product " + Id + ", version " + Version + ")";
        }
    }
}
