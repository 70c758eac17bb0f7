namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Acquisition state of an image data source; NotAcquiring is the default.
    /// </summary>
    public enum ImageDataSourceState
    {
        NotAcquiring,
        Acquiring
    }

    /// <summary>
    /// The frame filter of an image data source.
    /// </summary>
    public enum FilterType
    {
        AverageFilterTypeId,
        IntegrateFilterTypeId
    }

    /// <summary>
    /// The frames that must be complete for an image to be accepted.
    /// </summary>
    public enum GetImageValidation
    {
        AllFrames,
        OneFrame
    }

    /// <summary>
    /// The scan mode of a beam.
    /// </summary>
    public enum ScanMode
    {
        FullFrameMode,
        ReducedAreaMode,
        RealtimeMonitorMode
    }
}
