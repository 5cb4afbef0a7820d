// Stand-in for the maker's AbCommons library (no registry serves it): the application's identity.
namespace AbCommons.Models
{
    public class AppInformation
    {
        public string AppName { get; set; }
        public int AppId { get; set; }
        public string Version { get; set; }
        public string PromoTag { get; set; }
        public string BuildNumber { get; set; }
        public string BuildId { get; set; }
        public Features Features { get; set; }
    }

    public class Features
    {
        public bool Advertisements { get; set; }
        public bool Expires { get; set; }
        public bool LiteRegistration { get; set; }
        public bool TipScreen { get; set; }
    }
}
