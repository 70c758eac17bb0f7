namespace Rendario.Applications.SAL.Infrastructure
{
    /// <summary>
    /// The session the SAL works in, handed in by its caller.
    /// </summary>
    public interface ISessionInformation
    {
    }
}
