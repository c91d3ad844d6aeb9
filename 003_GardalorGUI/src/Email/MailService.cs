namespace Gardalor.Email
{
    public enum MailService
    {
        Other,
        Gmail,
        Yandex
    }
}
