// Stand-in for the session the SAL is handed by its host program, which is not rebuilt.
namespace Rendario.Applications.SAL.Infrastructure
{
    public class SimulatedSession : ISessionInformation
    {
    }
}
