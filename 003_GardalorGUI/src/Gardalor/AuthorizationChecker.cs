namespace Macroscop
{
    public interface AuthorizationChecker
    {
    }
}
