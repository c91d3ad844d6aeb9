/*
 * Carries the result of one signature check: the status and both file paths. When the signature
 * could be read, it also holds the signer's certificate bytes, the signing time and the signer's
 * common name.
 */
using System;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class DigitalSignatureInfo
    {
        public DigitalSignatureInfo(DigitalSignatureStatus status, string signatureFilePath,
            string dataFilePath, byte[] certificateRawData, DateTime? timestamp, string certificateCommonName)
            : this(status, signatureFilePath, dataFilePath)
        {
            CertificateRawData = certificateRawData;
            Timestamp = timestamp;
            CertificateCommonName = certificateCommonName;
        }

        /// <summary>
        /// Leaves the certificate bytes, the timestamp and the common name null.
        /// SignatureInfoPanelVm skips the author and time for DataFileNotFound and
        /// CorruptedSignature, and it checks the bytes for null before showing the certificate.
        /// </summary>
        public DigitalSignatureInfo(DigitalSignatureStatus status, string signatureFilePath, string dataFilePath)
        {
            Status = status;
            SignatureFilePath = signatureFilePath;
            DataFilePath = dataFilePath;
        }

        public string CertificateCommonName { get; }

        public DigitalSignatureStatus Status { get; }
        
        public DateTime? Timestamp { get; }

        public byte[] CertificateRawData { get; }

        public string SignatureFilePath { get; }

        public string DataFilePath { get; }
    }
}
