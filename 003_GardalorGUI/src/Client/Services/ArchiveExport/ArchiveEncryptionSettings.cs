namespace Gardalor.Client.Services.ArchiveExport
{
    /// <summary>
    /// Шифрование выгружаемого архива: пароль или его отсутствие.
    /// </summary>
    public class ArchiveEncryptionSettings
    {
        public ArchiveEncryptionSettings(string password)
        {
            Password = password;
        }

        public string Password { get; }

        public bool IsEncrypted => !string.IsNullOrEmpty(Password);

        public static ArchiveEncryptionSettings CreateNotEncryptedSettings()
        {
            return new ArchiveEncryptionSettings(null);
        }
    }
}
