namespace Rendario.Applications.SAL.Infrastructure
{
    /// <summary>
    /// The configuration of the SAL, handed in by its caller.
    /// </summary>
    public interface ISALConfiguration
    {
    }
}
