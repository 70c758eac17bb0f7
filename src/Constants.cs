namespace Rendario.Applications.SAL.Infrastructure
{
    /// <summary>
    /// Names shared by the SAL: the exception policy and the tag of its interface methods.
    /// </summary>
    public static class Constants
    {
        public const string SalInterfaceExceptionPolicy = "SalInterfaceExceptionPolicy";

        public const string SalInterfaceMethod = "SalInterfaceMethod";
    }
}
