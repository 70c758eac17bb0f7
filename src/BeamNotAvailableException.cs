using Rendario.Common.Metadata;

namespace Rendario.Applications.SAL.Exceptions
{
    /// <summary>
    /// Thrown when a beam is asked for that the microscope does not have.
    /// </summary>
    public class BeamNotAvailableException : SALException
    {
        public BeamNotAvailableException(BeamType beam)
            : base(string.Format("Beam [{0}] is not available", beam))
        {
        }
    }
}
