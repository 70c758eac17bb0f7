/*
 * An imaging exception that derives from SALException. The parameterless constructor uses a fixed
 * message, and the other two pass the message and the inner exception on to the base.
 */
using System;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// An error reported by the imaging function group.
    /// </summary>
    public class SALImagingException : SALException
    {
        public SALImagingException()
            : base("The imaging request failed.")
        {
        }

        public SALImagingException(string message)
            : base(message)
        {
        }

        public SALImagingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
