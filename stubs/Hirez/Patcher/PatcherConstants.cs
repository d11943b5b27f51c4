namespace Hirez.Patcher
{
    public static class PatcherConstants
    {
        /// <summary>
        /// Stands for every product at once where a product ID is expected; no product has it.
        /// </summary>
        public const int UNINSTALL_ALL = -2;
    }
}
