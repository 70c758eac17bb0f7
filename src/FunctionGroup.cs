namespace Rendario.Applications.SAL.Infrastructure
{
    /// <summary>
    /// Base of the SAL function groups: holds the session they work in.
    /// </summary>
    public abstract class FunctionGroup
    {
        protected FunctionGroup(ISALConfiguration configuration, ISessionInformation sessionInfo)
        {
            this.SessionInfo = sessionInfo;
        }

        public ISessionInformation SessionInfo { get; private set; }
    }
}
