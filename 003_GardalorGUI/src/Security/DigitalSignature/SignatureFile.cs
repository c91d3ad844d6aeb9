using System;
using System.IO;
using System.Text;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class SignatureFile
    {
        private const string Header = "MSIG1";

        public SignatureFile(byte[] certificateRawData, DateTime timestampUtc, byte[] signature)
        {
            CertificateRawData = certificateRawData;
            TimestampUtc = timestampUtc;
            Signature = signature;
        }

        public byte[] CertificateRawData { get; }

        public DateTime TimestampUtc { get; }

        public byte[] Signature { get; }

        public static byte[] GetSignedContent(byte[] dataHash, DateTime timestampUtc)
        {
            var content = new byte[dataHash.Length + sizeof(long)];
            Buffer.BlockCopy(dataHash, 0, content, 0, dataHash.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(timestampUtc.Ticks), 0, content, dataHash.Length, sizeof(long));
            return content;
        }

        public void Write(string path)
        {
            using (var writer = new BinaryWriter(File.Create(path), Encoding.ASCII))
            {
                writer.Write(Encoding.ASCII.GetBytes(Header));
                writer.Write(TimestampUtc.Ticks);
                writer.Write(CertificateRawData.Length);
                writer.Write(CertificateRawData);
                writer.Write(Signature.Length);
                writer.Write(Signature);
            }
        }

        public static SignatureFile Read(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path), Encoding.ASCII))
            {
                var header = Encoding.ASCII.GetString(reader.ReadBytes(Header.Length));
                if (header != Header)
                {
                    throw new InvalidDataException("Not a signature file");
                }

                var timestamp = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                var certificate = ReadBlock(reader);
                var signature = ReadBlock(reader);
                return new SignatureFile(certificate, timestamp, signature);
            }
        }

        private static byte[] ReadBlock(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            if (length <= 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Corrupted signature file");
            }

            return reader.ReadBytes(length);
        }
    }
}
