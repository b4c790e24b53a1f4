/*
 * Defines storage size constants and a storage record that holds two byte arrays and an active
 * flag.
 */
namespace SGuard
{
    internal static class Constants
    {
        public const int STRG_BUF_LEN = 8;
        public const int STRG_NUM = 20;
    }

    public struct DATA_STRG
    {
        public byte[] acStorage;
        public bool bActive;
        public byte[] acGarbage;
    }
}
