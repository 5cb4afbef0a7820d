/*
 * Load and save pairs for three separate whitelists (Obbebex, deleted Obbebex and user), each read
 * and written as a whole WhiteList.
 */
using AntiRansomware.Model;

namespace AntiRansomware.Repository
{
   
    public interface IWhiteListRepository
    {
        WhiteList GetObbebexWhitelist();
        WhiteList GetDeletedObbebexWhitelist();
        WhiteList GetUserWhitelist();
        void SaveObbebexWhitelist(WhiteList obbebexWhitelist);
        void SaveDeletedObbebexWhitelist(WhiteList deletedObbebexWhitelist);
        void SaveUserWhitelist(WhiteList userWhitelist);
    }
}
