/*
 * Carries an email, a display name and a JwtToken value together.
 */
namespace Dalvaren.Shared
{
    public class AppleAccount
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public JwtToken IdToken { get; set; }

    }
}
