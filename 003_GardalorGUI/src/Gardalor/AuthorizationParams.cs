namespace Macroscop
{
    public abstract class AuthorizationParams
    {
    }
}
