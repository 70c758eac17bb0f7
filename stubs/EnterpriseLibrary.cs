// Stand-in for Enterprise Library's Exception Handling and Policy Injection blocks, which are
// not served here. No policies are configured: exceptions are reported through Trace, and
// objects are built as they are, without interception.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        /// <summary>
        /// Reports the exception under its policy and returns true: the caller is to rethrow.
        /// </summary>
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            Trace.TraceError("{0}: {1}", policyName, exceptionToHandle);
            return true;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.PolicyInjection
{
    public static class PolicyInjection
    {
        /// <summary>
        /// Builds TObject with the given constructor arguments (its class may be internal) and
        /// returns it as TInterface.
        /// </summary>
        public static TInterface Create<TObject, TInterface>(params object[] args)
        {
            try
            {
                return (TInterface)Activator.CreateInstance(
                    typeof(TObject), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    /// <summary>
    /// Tags a member for the policies that match on the tag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class TagAttribute : Attribute
    {
        private readonly string tag;

        public TagAttribute(string tag)
        {
            this.tag = tag;
        }
    }
}
