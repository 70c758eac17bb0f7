namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// The settings for getting the last image.
    /// </summary>
    public class ImageGetSettings
    {
    }
}
