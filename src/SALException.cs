using System;

namespace Rendario.Applications.SAL
{
    /// <summary>
    /// An error reported by the SAL.
    /// </summary>
    public class SALException : Exception
    {
        public SALException(string message)
            : base(message)
        {
        }

        public SALException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
