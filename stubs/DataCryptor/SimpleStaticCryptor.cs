// Stand-in for the outside string cryptor that the first commit calls to reveal its hidden texts.
// This build decodes nothing: every call is refused.
using System;

namespace DataCryptor
{
    public static class SimpleStaticCryptor
    {
        public static string SimpleDecrypt(string encryptedText)
        {
            throw new NotSupportedException("decryption is not part of this build");
        }
    }
}
