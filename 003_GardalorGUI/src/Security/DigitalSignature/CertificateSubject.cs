/*
 * Parses a certificate's subject name into key/value pairs once, at construction, and exposes the
 * CN entry.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Gardalor.GUI.Security.DigitalSignature
{
    class CertificateSubject
    {
        private Dictionary<string, string> _subjectKeyValuePairs;

        public CertificateSubject(X509Certificate2 certificate)
        {
            InitSubjectKeyValuePairs(certificate.Subject);
        }

        public string CommonName
        {
            get
            {
                // A subject without CN gives an empty string, never null.
                if (!_subjectKeyValuePairs.ContainsKey("CN"))
                {
                    return string.Empty;
                }

                return _subjectKeyValuePairs["CN"];
            }
        }

        private void InitSubjectKeyValuePairs(string subject)
        {
            _subjectKeyValuePairs = new Dictionary<string, string>();
            // Each match is an upper-case key, an equals sign, and then either a quoted value that
            // may contain commas or an unquoted value up to the next comma. For CN=Export Signer,
            // O="Dept, North", C=RU this yields CN as Export Signer, O as Dept, North and C as RU.
            var subjectPairsRegex = new Regex("([A-Z]+)=(?:\"([^\"]+)\"|([^,]+))");

            foreach (Match subjectPairRegex in subjectPairsRegex.Matches(subject))
            {
                var key = subjectPairRegex.Groups[1].Value;
                var value = subjectPairRegex.Groups[2].Success
                    ? subjectPairRegex.Groups[2].Value
                    : subjectPairRegex.Groups[3].Value;

                // A key that appears twice keeps its last value, so OU=A, OU=B leaves OU as B.
                if (_subjectKeyValuePairs.ContainsKey(key))
                {
                    _subjectKeyValuePairs[key] = value;
                }
                else
                {
                    _subjectKeyValuePairs.Add(key, value);
                }
            }
        }
    }
}
