using System;
using System.Security.Cryptography;
using System.Text;

namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Encrypts the passwords the cashier table keeps. The text is AES-GCM sealed and Base64
    /// encoded, so Decrypt fails on any text it did not encrypt.
    /// </summary>
    public static class Cryptographer
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("MELDADEX.RMS.Cryptographer"));

        /// <summary>
        /// The Base64 text of a fresh nonce, the tag and the encrypted text.
        /// </summary>
        public static string Encrypt(string text)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] sealedText = new byte[NonceSize + TagSize + plain.Length];
            Span<byte> nonce = sealedText.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (AesGcm aes = new AesGcm(key, TagSize))
                aes.Encrypt(nonce, plain, sealedText.AsSpan(NonceSize + TagSize), sealedText.AsSpan(NonceSize, TagSize));
            return Convert.ToBase64String(sealedText);
        }

        /// <summary>
        /// The text that Encrypt gave text for; throws a FormatException or a
        /// CryptographicException on any other text.
        /// </summary>
        public static string Decrypt(string text)
        {
            byte[] sealedText = Convert.FromBase64String(text);
            if (sealedText.Length < NonceSize + TagSize)
                throw new CryptographicException("The text was not encrypted by Cryptographer.");
            byte[] plain = new byte[sealedText.Length - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(key, TagSize))
                aes.Decrypt(sealedText.AsSpan(0, NonceSize), sealedText.AsSpan(NonceSize + TagSize), sealedText.AsSpan(NonceSize, TagSize), plain);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
