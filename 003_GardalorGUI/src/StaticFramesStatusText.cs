/*
 * Decodes each of two constant encoded strings the first time its property is read and caches the
 * result in a static field, so later reads return the cached value without decoding again. If
 * decoding throws, the exception is logged and an empty string is cached instead, so a failed
 * decode is not retried. The two public bool fields are plain static flags with no logic here.
 */
namespace Gardalor.GUI
{
    public class StaticFramesStatusText
    {
        private const string EncryptedUcmText = "EUNHqfY2VnhFGwtNcNQh4gHk5T4QaHMTG+lp3ArxkMQ=";
        private const string EncryptedFcmText = "i9fkRGWf7vhD+1IQq1Gg0s9dN0spUcAT9lAn+DGv/j8=";

        private static string _decryptedUcmText;
        private static string _decryptedFcmText;

        public static bool UcmFlag;
        public static bool FcmFlag;

        public static string UcmFrameText { get
            {
                // Null marks a value that has not been decoded yet, so if SimpleDecrypt itself
                // returns null, decoding is repeated on every read.
                if (_decryptedUcmText == null)
                {
                    try
                    {
                        _decryptedUcmText = DataCryptor.SimpleStaticCryptor.SimpleDecrypt(EncryptedUcmText);
                    }
                    catch (System.Exception e)
                    {
                        _decryptedUcmText = string.Empty;
                        e.LocalLog("idfglgldfg,ldf");
                    }
                }
                return _decryptedUcmText;
            }
        }

        public static string FcmFrameText
        {
            get
            {
                if (_decryptedFcmText == null)
                {
                    try 
                    {
                        _decryptedFcmText = DataCryptor.SimpleStaticCryptor.SimpleDecrypt(EncryptedFcmText);
                    }
                    catch (System.Exception e) 
                    {
                        e.LocalLog("idfglgldfg,ldf");
                        _decryptedFcmText = string.Empty;
                    }
                }
                return _decryptedFcmText;
            }
        }
    }
}
