using System;
using System.Collections.Generic;
using Rendario.Applications.SAL.Beams;
using Rendario.Applications.SAL.Exceptions;
using Rendario.Common.Metadata;
using System.Linq;
using Rendario.Applications.SAL.Infrastructure;

namespace Rendario.Applications.SAL.Imaging
{
    //---------------------------------------------------------------------------------------
    /// <summary>
    /// This class encapsulates all the details related to the detector for offline mode
    /// This class implements several delegation methods which can handle the details of the 
    /// detector specific stuff
    /// </summary>

    [Serializable]
    public abstract class DetectorManagerBase : IDetectorManager
    {
        //-----------------------------------------------------------------------------------
        #region | Local Declarations |-------------------------------------------------------

        private readonly IBeams beams;
        /// <summary>
        /// Stored by the constructor but never read by any member of this class.
        /// </summary>
        private readonly ISessionInformation sessionInfo;
      
        /// <summary>
        /// Per beam, maps quad index 1 to 4 to the attached detector. A beam only gets an entry
        /// when it is available and has at least one configured detector, so lookups for other
        /// beams throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<BeamType, Dictionary<int, Detector>> currentDetector = new Dictionary<BeamType, Dictionary<int, Detector>>();

        /// <summary>
        /// Not populated or read in this class; QuadIndexMap builds its own map instead.
        /// </summary>
        protected Dictionary<BeamType, int> quadIndexMap;

        protected Dictionary<DetectorType, DetectorSpecifics> detectorTypeList;
        /// <summary>
        /// Backing field for QuadIndexMap, left null until the first read.
        /// </summary>
        private Dictionary<BeamType, int> fullQuadIndexMap;

        //--------------------------------------------------------------------------

        #endregion | Local Declarations |----------------------------------------------------

        //-----------------------------------------------------------------------------------
        #region | Constructor |--------------------------------------------------------------

        //--------------------------------------------------------------------------

        protected DetectorManagerBase(ISALConfiguration configuration, ISessionInformation sessionInfo, IBeams beams)
        {
            // Must be assigned before the PopulateCurrentDetector calls, which read
            // beams.AvailableBeams and would otherwise dereference null.
            this.beams = beams;
            this.sessionInfo = sessionInfo;
            // Populate the current detector names from the configuration file
            PopulateCurrentDetector(BeamType.Electron);
            // Each call returns early when its beam is not available, so a missing beam leaves no
            // entry instead of failing construction.
            PopulateCurrentDetector(BeamType.Ion);
            // Infrared is never populated, matching ThrowIfBeamNotSupported, which rejects it.
            PopulateCurrentDetector(BeamType.Fib);
        }

        //--------------------------------------------------------------------------

        #endregion | Constructor |-----------------------------------------------------------
        
        #region | Interface Methods |--------------------------------------------------------

        //-----------------------------------------------------------------------------------

        /// <summary>
        /// Populate the current detector from the configuration file into local dictionary
        /// </summary>
        /// <param name="beamType">beam type associated with the detector name</param>
        //--------------------------------------------------------------------------
        private void PopulateCurrentDetector(BeamType beamType)
        {
            // An unavailable beam gets no dictionary, so a later GetAttachedDetector call fails
            // the availability check before reaching the lookup.
            if (!beams.AvailableBeams.Contains(beamType))
            {
                return;
            }
            // An empty detector list in the configuration leaves the beam without an entry.
            // SetDetector and GetAttachedDetector then throw KeyNotFoundException even though the
            // beam checks pass.
            var supportedDetectors = AvailableDetectors(beamType);
            if (supportedDetectors.Count > 0)
            {
                currentDetector[beamType] = new Dictionary<int, Detector>();
                // In offline SAL, we match the quad indices with BeamType so each and every BeamType will have a same quad index.
                // This is bad for data simulation, but this is how the SAL architecture is defined. We cannot change it unless we
                // change the complete interface which is not viable at this point in time.
                // Therefore we will associate all of them to one detector and always return that as the current detector
                // for all beam types.
                currentDetector[beamType][1] = supportedDetectors[0];
                // All four slots start with the first configured detector, so any slot read right
                // after construction returns the same detector.
                currentDetector[beamType][2] = supportedDetectors[0];
                currentDetector[beamType][3] = supportedDetectors[0];
                currentDetector[beamType][4] = supportedDetectors[0];
            }
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Attach Detector method attaches a Detector object to the beam specified
        /// The quad index is taken from the quad index map of the beam
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="detectorType"></param>
        //--------------------------------------------------------------------------
        public void AttachDetector(BeamType beam, DetectorType detectorType)
        {
            // Must run before the QuadIndexMap lookup below. That map also holds Infrared, so
            // without this check an unsupported beam would get a slot index instead of
            // NotSupportedException.
            ThrowExceptionsForBeamType(beam);
            ThrowIfDetectorNotSupported(beam, detectorType);
            // The slot comes from QuadIndexMap, e.g. Ion maps to 2, Fib to 3.
            AttachDetector(beam, detectorType, QuadIndexMap[beam]);
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Attach Detector method attaches a Detector object to the beam specified
        /// </summary>
        /// <param name="beam">beam type to attach the detector</param>
        /// <param name="detectorType">detector to attach to the Beam</param>
        /// <param name="quadIndex">quad index</param>
        //--------------------------------------------------------------------------
        public void AttachDetector(BeamType beam, DetectorType detectorType, int quadIndex)
        {
            // The quad range is checked before the beam, so a call that is bad in both reports the
            // quad index as ArgumentException.
            ThrowExceptions(beam, quadIndex);
            ThrowIfDetectorNotSupported(beam, detectorType);
            // find the matching detector from the detector type that is supported 
            // and assign that to the detectors already attached
            var matchingDetector = AvailableDetectors(beam).FirstOrDefault(detector => detector.DetType == detectorType);
            // The support check above guarantees a match, so matchingDetector is not null here.
            // FirstOrDefault picks the first entry when the configuration lists a type twice.
            SetDetector(beam, matchingDetector, quadIndex);
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Set detector for certain beam type , set the detector for the quad index of the beam
        /// </summary>
        /// <param name="beam">Beam type</param>
        /// <param name="detector">detector object</param>
        //--------------------------------------------------------------------------
        public void SetDetector(BeamType beam, Detector detector)
        {
            // Throws NullReferenceException on a null detector, because detector.DetType is read
            // on the next line.
            ThrowExceptionsForBeamType(beam);
            ThrowIfDetectorNotSupported(beam, detector.DetType);
            SetDetector(beam, detector, QuadIndexMap[beam]);
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Set detector for certain beam type , also specifies the quad Index
        /// </summary>
        /// <param name="beam">Beam type</param>
        /// <param name="detector">detector object</param>
        /// <param name="quadIndex">quad index</param>
        //--------------------------------------------------------------------------
        public void SetDetector(BeamType beam, Detector detector, int quadIndex)
        {
            ThrowExceptions(beam, quadIndex);
            ThrowIfDetectorNotSupported(beam, detector.DetType);
            // Stores the caller's object as given, so later changes to that object show through
            // GetAttachedDetector.
            currentDetector[beam][quadIndex] = detector;
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Returns the currently attached Detector object to the specified beam type and quad index
        /// </summary>
        /// <param name="beamType">beamType</param>
        /// <param name="quadIndex">quad index</param>
        //--------------------------------------------------------------------------
        public Detector GetAttachedDetector(BeamType beamType, int quadIndex)
        {
            ThrowExceptions(beamType, quadIndex);
            // Throws KeyNotFoundException when the beam has no entry (no configured detectors),
            // although the beam checks passed.
            return currentDetector[beamType][quadIndex];
        }

        //--------------------------------------------------------------------------
        // The map is constructed on first use, only once.
        protected Dictionary<BeamType, int> QuadIndexMap
        {
            get
            {
                // Lazy and not locked, so concurrent first reads may each build a map; any of them
                // gives the same contents.
                if (fullQuadIndexMap == null)
                {
                    fullQuadIndexMap = new Dictionary<BeamType, int>();
                    fullQuadIndexMap.Add(BeamType.Electron, 1);
                    fullQuadIndexMap.Add(BeamType.Ion, 2);
                    fullQuadIndexMap.Add(BeamType.Fib, 3);
                    // Infrared has a slot here but is rejected by ThrowIfBeamNotSupported, so no
                    // public path reaches slot 4 through this map.
                    fullQuadIndexMap.Add(BeamType.Infrared, 4);
                }

                return fullQuadIndexMap;
            }
        }
        //--------------------------------------------------------------------------
        /// <summary>
        /// Returns the currently attached Detector object to the specified beam type and quad index
        /// </summary>
        /// <param name="beam">Get the currently attached Detector object to this beam type</param>
        //--------------------------------------------------------------------------
        public Detector GetAttachedDetector(BeamType beam)
        {
            ThrowExceptionsForBeamType(beam);
            // Uses the beam's fixed slot, e.g. Electron reads slot 1.
            return GetAttachedDetector(beam, QuadIndexMap[beam]);
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Lists the detectors that are available against a particular beam
        /// </summary>
        /// <param name="beam">specifies the beamType for which the detectors are required </param>
        /// <returns>range of detectors supported by the specified beam</returns>
        //--------------------------------------------------------------------------
        public IList<Detector> AvailableDetectors(BeamType beam)
        {
            ThrowExceptionsForBeamType(beam);
            var allDetectors = new List<Detector>();
            // Builds the list from the global offline configuration, so every supported beam gets
            // the same detectors, and the beam argument only drives the checks.
            var configuration = OffLineSalConfigurationSingleton.GetConfiguration();

            // Each call creates new Detector objects with gain and offset 0, so edits to a
            // returned item never reach later calls. Duplicate types in the configuration give
            // duplicate entries.
            foreach (DetectorType detType in configuration.Detectors)
            {
                var detector = new Detector
                                    {
                                        DetType = detType,
                                        Name = detType.ToString(),
                                        Gain = 0,
                                        Offset = 0
                                    };
                allDetectors.Add(detector);
            }

            return allDetectors;
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Lists the available detectors types for the specifed beam
        /// </summary>
        /// <returns>an enumerable list of detector type</returns>
        //--------------------------------------------------------------------------
        public IList<DetectorType> AvailableDetectorTypes(BeamType beam)
        {
            ThrowExceptionsForBeamType(beam);
            var configuration = OffLineSalConfigurationSingleton.GetConfiguration();
            // Removes duplicate configured types, unlike AvailableDetectors. Order follows HashSet
            // enumeration, which is not guaranteed to match configuration order.
            var uniqueDetectors = new HashSet<DetectorType>();
            foreach (DetectorType detType in configuration.Detectors)
            {
                if (!uniqueDetectors.Contains(detType))
                {
                    uniqueDetectors.Add(detType);
                }
            }
            // Wrapped as read-only, so callers get NotSupportedException if they try to change the
            // list.
            return new System.Collections.ObjectModel.ReadOnlyCollection<DetectorType>(uniqueDetectors.ToList());
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Lists the available detector modes for the specified beam and detector type
        /// </summary>
        /// <param name="beam">effective quad beam</param>
        /// <param name="detectorType">effective detector type</param>
        /// <returns>available detector types for beam, detectorType</returns>
        //--------------------------------------------------------------------------
        public IList<DetectorMode> AvailableDetectorModes(BeamType beam, DetectorType detectorType)
        {
            ThrowExceptionsForBeamType(beam);
            // Always queries slot 1. The result does not depend on the slot anyway.
            return AvailableDetectorModes(beam, detectorType, 1);
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// Lists the available detector modes for the specified beam and detector type
        /// </summary>
        /// <param name="beam">Effective quad beam</param>
        /// <param name="detectorType">effective detector type</param>
        /// <returns>available detector types for beam, detectorType</returns>
        //--------------------------------------------------------------------------
        public IList<DetectorMode> AvailableDetectorModes(BeamType beam, DetectorType detectorType, int quadIndex)
        {
            // Beam and quad are checked, but detectorType is never checked against the available
            // detectors.
            ThrowExceptions(beam, quadIndex);
            //detector modes are not supported in offline mode
            return new List<DetectorMode> { DetectorMode.Standard };
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Gets the detector presets
        /// </summary>
        /// <param name="beamType">beam type to read the detector presets for</param>
        /// <param name="detectorType">detector type to read the detector presets for</param>
        /// <param name="detectorMode">detector mode to read the detector presets for</param>
        /// <param name="renderingMode">rendering mode to read the detector presets for</param>
        //--------------------------------------------------------------------------
        public Detector GetDetectorPresets(BeamType beamType, DetectorType detectorType, DetectorMode detectorMode,
            RenderingMode renderingMode)
        {
            ThrowExceptionsForBeamType(beamType);
            // Ignores the requested beam, type and modes and returns the Electron slot 1 detector.
            // This throws BeamNotAvailableException when Electron is unavailable, even if beamType
            // itself passed the checks.
            return GetAttachedDetector(BeamType.Electron);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Gets the detector presets
        /// </summary>
        /// <param name="beamType">beam type to read the detector presets for</param>
        /// <param name="detectorType">detector type to read the detector presets for</param>
        /// <param name="detectorMode">detector mode to read the detector presets for</param>
        /// <param name="renderingMode">rendering mode to read the detector presets for</param>
        //--------------------------------------------------------------------------
        public Detector GetDetectorPresets(BeamType beamType, DetectorType detectorType, DetectorMode detectorMode,
            RenderingMode renderingMode, ElectronBeamLensMode lensMode)
        {
            ThrowExceptionsForBeamType(beamType);
            // Same as the overload above; lensMode has no effect.
            return GetAttachedDetector(BeamType.Electron);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Sets the detector presets
        /// </summary>
        /// <param name="detector">detector for which to set values for</param>
        /// <param name="beamType">beam type to read the detector presets for</param>
        /// <param name="renderingMode">rendering mode to read the detector presets for</param>
        //--------------------------------------------------------------------------
        public void SetDetectorPresets(Detector detector, BeamType beamType, RenderingMode renderingMode)
        {
            // Only validates the beam; nothing is stored, so a later GetDetectorPresets does not
            // reflect this call.
            ThrowExceptionsForBeamType(beamType);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Sets the detector presets
        /// </summary>
        /// <param name="detector">detector for which to set values for</param>
        /// <param name="beamType">beam type to read the detector presets for</param>
        /// <param name="renderingMode">rendering mode to read the detector presets for</param>
        //--------------------------------------------------------------------------
        public void SetDetectorPresets(Detector detector, BeamType beamType, RenderingMode renderingMode,
            ElectronBeamLensMode lensMode)
        {
            ThrowExceptionsForBeamType(beamType);
        }

        //--------------------------------------------------------------------------

        public bool IsConfigured(BeamType beamType)
        {
            return beams.AvailableBeams.Contains(beamType);
        }
        
        #endregion | Interface Methods |-----------------------------------------------------

        #region | Helper Methods |-----------------------------------------------------------

        //-----------------------------------------------------------------------------------

        #region | Delegate Method |---------------------------------------------------------

        protected delegate Detector DetectorSpecificPropertiesHandler(IDetector platformDetector, Detector detector, bool setOnPlatform);

        #endregion | Delegate Method |------------------------------------------------------

        /// <summary>
        /// Pairs a detector class type with the handler used for its specific properties; it is the
        /// value type of detectorTypeList.
        /// </summary>
        protected struct DetectorSpecifics
        {
            #region | Fields |-----------------------------------------------------------------

            private readonly Type detectorClassType;
            private readonly DetectorSpecificPropertiesHandler propertyHandler;

            #endregion | Fields |--------------------------------------------------------------

            #region | Constructors |-------------------------------------------------------------

            public DetectorSpecifics(Type detectorClassType, DetectorSpecificPropertiesHandler propertyHandler)
            {
                this.detectorClassType = detectorClassType;
                this.propertyHandler = propertyHandler;
            }
            #endregion | Constructors |----------------------------------------------------------

            #region | Readonly Properties |------------------------------------------------------

            public Type ClassType
            {
                get { return detectorClassType; }
            }

            public DetectorSpecificPropertiesHandler PropertyHandler
            {
                get { return propertyHandler; }
            }

            #endregion | Readonly Properties |---------------------------------------------------

        }

        //-----------------------------------------------------------------------------------

        private void ThrowExceptions(BeamType beamType, int quadIndex)
        {
            // The quad check comes first, so an out-of-range index reports ArgumentException even
            // when the beam is also invalid.
            ThrowIfQuadOutOfRange(quadIndex);
            ThrowExceptionsForBeamType(beamType);
        }

        //-----------------------------------------------------------------------------------

        private void ThrowExceptionsForBeamType(BeamType beamType)
        {
            // The supported check runs before the available check, so Infrared always gets
            // NotSupportedException, never BeamNotAvailableException.
            ThrowIfBeamNotSupported(beamType);
            ThrowIfBeamNotAvailable(beamType);
        }

        //-----------------------------------------------------------------------------------

        private static void ThrowIfBeamNotSupported(BeamType beamType)
        {
            if (beamType != BeamType.Electron && beamType != BeamType.Ion && beamType != BeamType.Fib)
            {
                throw new NotSupportedException(string.Format("BeamType [{0}] not supported by DetectorManager", beamType));
            }
        }

        //-----------------------------------------------------------------------------------

        /// <summary>
        /// Throws an exception if the given beam is not available
        /// </summary>
        /// <exception cref="BeamNotAvailableException">
        /// Thrown when the beam for the current session manager does not exist
        /// </exception>
        //--------------------------------------------------------------------------
        private void ThrowIfBeamNotAvailable(BeamType beamType)
        {
            if (!beams.AvailableBeams.Contains(beamType))
            {
                throw new BeamNotAvailableException(beamType);
            }
        }

        //-----------------------------------------------------------------------------------

        /// <summary>
        /// Throws an error if the quad index is out of range
        /// </summary>
        /// <exception cref="ArgumentException"> when quad index not in (1,4)
        /// </exception>
        //--------------------------------------------------------------------------
        private static void ThrowIfQuadOutOfRange(int quadIndex)
        {
            // Valid slots are 1 to 4 inclusive, e.g. 0 and 5 both throw.
            if ((quadIndex < 1) || (quadIndex > 4))
            {
                throw new ArgumentException(string.Format("Quad index must range from 1 to 4. Actual value was {0}.", quadIndex));
            }
        }

        //-----------------------------------------------------------------------------------

        /// <summary>
        /// Throws an exception if the Detector type for the given beam is not supported
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// Thrown when the detector type is not supported for the current beam
        /// </exception>
        //--------------------------------------------------------------------------
        private void ThrowIfDetectorNotSupported(BeamType beamType, DetectorType detectorType)
        {
            // Rebuilds the whole detector list on each check. It also re-runs the beam checks,
            // which means SetDetector validates the beam twice.
            var detectorIsOnList = AvailableDetectors(beamType).Any(availableDetector => availableDetector.DetType == detectorType);
            if (!detectorIsOnList)
            {
                ThrowDetectorNotSupportedException(detectorType);
            }
        }

        //-----------------------------------------------------------------------------------

        protected static void ThrowDetectorNotSupportedException(Detector detector, Exception innerEx)
        {
            ThrowDetectorNotSupportedException(detector.DetType, innerEx);
        }

        //--------------------------------------------------------------------------

        protected static void ThrowDetectorNotSupportedException(Detector detector)
        {
            ThrowDetectorNotSupportedException(detector.DetType);
        }

        //--------------------------------------------------------------------------

        protected static void ThrowDetectorNotSupportedException(DetectorType detectorType)
        {
            ThrowDetectorNotSupportedException(detectorType, null);
        }

        //--------------------------------------------------------------------------

        protected static void ThrowDetectorNotSupportedException(DetectorType detectorType, Exception innerEx)
        {
            // Passing null as innerEx gives an exception with no inner exception.
            throw new NotSupportedException(string.Format("Detector of type '{0}' is not yet supported.", detectorType), innerEx);
        }
        
        #endregion | Helper Methods |------------------------------------------------------------
    }
}
