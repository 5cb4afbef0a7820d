// Stand-in for the maker's registration (licence) service: this copy is never registered, so there is
// no registered user e-mail.
namespace AbRegistration
{
    public static class AbRegistrationFacade
    {
        public static string GetUserEmail()
        {
            return null;
        }
    }
}
