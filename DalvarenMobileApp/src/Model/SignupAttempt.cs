/*
 * Mobile email sign-up attempt that adds nothing to its base.
 */
using Dalvaren.Shared.JSON;

namespace Dalvaren.MobileApp.Model {
    public class SignupAttempt : AppCommon.Model.SignupAttempt {
        public SignupAttempt(SignUpFieldsJSON fields) : base(fields) { }
    }
}
