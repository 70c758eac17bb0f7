namespace Rendario.Applications.SAL.Resources.Properties
{
    /// <summary>
    /// The SAL's resource strings: the default memento of the offline simulation.
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// The default memento: the Base64 of its MementoItemCollection as XmlSerializer writes it.
        /// </summary>
        internal const string MementoString =
            "PD94bWwgdmVyc2lvbj0iMS4wIj8+CjxBcnJheU9mTWVtZW50b0l0ZW0geG1sbnM6eHNkPSJodHRwOi8vd3d3LnczLm9yZy8yMDAxL1hNTFNjaGVtYSIgeG1sbnM6eHNpPSJodHRwOi8vd3d3LnczLm9yZy8yMDAxL1hNTFNjaGVtYS1pbnN0YW5jZSI+CiAgPE1lbWVudG9JdGVtIE5hbWU9IkJlYW0iIFZhbHVlPSJFbGVjdHJvbiIgLz4KICA8TWVtZW50b0l0ZW0gTmFtZT0iSGlnaFZvbHRhZ2UiIFZhbHVlPSI1MDAwIiAvPgogIDxNZW1lbnRvSXRlbSBOYW1lPSJXb3JraW5nRGlzdGFuY2UiIFZhbHVlPSIwLjAwNCIgLz4KICA8TWVtZW50b0l0ZW0gTmFtZT0iSG9yaXpvbnRhbEZpZWxkV2lkdGgiIFZhbHVlPSIwLjAwMDI1NiIgLz4KICA8TWVtZW50b0l0ZW0gTmFtZT0iRHdlbGxUaW1lIiBWYWx1ZT0iM0UtMDciIC8+CiAgPE1lbWVudG9JdGVtIE5hbWU9IkRldGVjdG9yIiBWYWx1ZT0iU2Vjb25kYXJ5RWxlY3Ryb24iIC8+CjwvQXJyYXlPZk1lbWVudG9JdGVtPg==";

        /// <summary>
        /// The same memento as INI text.
        /// </summary>
        internal const string MementoAsStringForINI =
            "[Memento]\r\nBeam=Electron\r\nHighVoltage=5000\r\nWorkingDistance=0.004\r\nHorizontalFieldWidth=0.000256\r\nDwellTime=3E-07\r\nDetector=SecondaryElectron\r\n";
    }
}
