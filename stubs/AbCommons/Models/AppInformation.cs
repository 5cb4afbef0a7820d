// Stand-in for the maker's AbCommons library (no registry serves it): the application's identity.
namespace AbCommons.Models
{
    public class AppInformation
    {
    }
}
