namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Real-time monitor pattern acquisition; the offline SAL has none.
    /// </summary>
    public interface IRtmPatternAcquisition
    {
    }
}
