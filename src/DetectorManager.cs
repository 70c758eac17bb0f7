/*
 * Concrete detector manager with no behaviour of its own; all detector state and checks are
 * inherited from the base class.
 */
using System;
using Rendario.Applications.SAL.Beams;
using Rendario.Applications.SAL.Infrastructure;

namespace Rendario.Applications.SAL.Imaging
{
    [Serializable]
    public class DetectorManager : DetectorManagerBase
    {
        /// <summary>
        /// The base constructor immediately reads beams.AvailableBeams to seed a detector for each
        /// available beam, so beams must not be null.
        /// </summary>
        public DetectorManager(ISALConfiguration configuration, ISessionInformation sessionInfo, IBeams beams)
            : base(configuration, sessionInfo, beams)
        { }
    }
}
