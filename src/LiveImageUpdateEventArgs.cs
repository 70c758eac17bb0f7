using System;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Data of the LiveImageUpdate event of an image data source.
    /// </summary>
    public class LiveImageUpdateEventArgs : EventArgs
    {
    }
}
