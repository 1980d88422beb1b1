namespace Dalvaren.AppCommon.Model
{
    /// <summary>
    /// A sign-up that, once authenticated, is stored like a login.
    /// </summary>
    public interface ISignupAttempt : ILoginAttempt { }
}
