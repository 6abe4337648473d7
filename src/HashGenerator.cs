/*
 * FNV-1a 32-bit string hash over UTF-16 characters; null yields zero.
 */
namespace MELDADEX.RMS.DB
{
    internal sealed class HashGenerator
    {
        internal static uint GetHash(string value)
        {
            uint result = default(uint);
            if (value != null)
            {
                result = 2166136261u;
                for (int index = 0; index < value.Length; index++)
                {
                    // Xor in each character, then multiply by the FNV prime; an empty string keeps
                    // the offset basis.
                    result = (value[index] ^ result) * 16777619u;
                }
            }
            return result;
        }
    }
}
