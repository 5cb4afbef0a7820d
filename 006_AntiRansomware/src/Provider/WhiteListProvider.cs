/*
 * Combines three stored process lists into one whitelist view and applies user edits to them. The
 * lists are the user's own list, a downloaded list, and an exclusion list holding downloaded
 * entries the user removed. Entries are matched throughout by exact, case-sensitive
 * ExecutableFullPath comparison, so "C:\App.exe" and "c:\app.exe" differ. Every method reads fresh
 * copies from the repository, and whenever it changes a list it saves that whole list back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AntiRansomware.Model;
using AntiRansomware.Repository;
using AntiRansomware.Helper;

namespace AntiRansomware.Provider
{
    public class WhiteListProvider
    {

        private readonly IWhiteListRepository _whiteListRepository;

        public WhiteListProvider(IWhiteListRepository whiteListRepository)
        {
            _whiteListRepository = whiteListRepository;
        }



        /// <summary>
        /// Appends the downloaded entries whose path is not excluded to the user list, in memory
        /// only, then drops entries that lack a name or a path. A path present in both the user
        /// list and the downloaded list appears twice in the result.
        /// </summary>
        public List<ProcessData> GetAll()
        {
            WhiteList userWhitelist = _whiteListRepository.GetUserWhitelist();
            WhiteList obbebexWhitelist = _whiteListRepository.GetObbebexWhitelist();
            WhiteList deletedObbebexWhitelist = _whiteListRepository.GetDeletedObbebexWhitelist();

            userWhitelist.ProcessData.AddRange(obbebexWhitelist.ProcessData.Where(entry => !deletedObbebexWhitelist.ProcessData.Any(deleted => deleted.ExecutableFullPath == entry.ExecutableFullPath)));

            return userWhitelist.ProcessData.Where(entry => entry.ProcessIdentified).ToList();


        }

        /// <summary>
        /// Falls back to version 0.0 when no list or no version is stored, so any downloaded
        /// version above 0.0 compares as newer.
        /// </summary>
        public Version GetObbebexWhitelistVersion()
        {
            return _whiteListRepository.GetObbebexWhitelist()?.Version ?? new Version();
        }

        /// <summary>
        /// A null list is ignored and the stored copy stays as it is.
        /// </summary>
        public void SaveObbebexWhiteList(WhiteList whiteList)
        {
            if (whiteList != null)
            {
                _whiteListRepository.SaveObbebexWhitelist(whiteList);
            }
        }

        /// <summary>
        /// For example, re-adding a path that sits in the exclusion list only removes it from
        /// there, so the downloaded entry shows again. The user list gets no duplicate check.
        /// </summary>
        public void AddToList(ProcessData whitelistProcess)
        {
            WhiteList deletedObbebexWhitelist = _whiteListRepository.GetDeletedObbebexWhitelist();

            var itemToRemove = deletedObbebexWhitelist.ProcessData.FirstOrDefault(entry => entry.ExecutableFullPath == whitelistProcess.ExecutableFullPath);

            //Außnahmefall :Ausgenommene Elemente werden aus der Whitelist entfernt anstatt dem Benutzerwhitelist hinzugefügt wird.
            if (itemToRemove != null)
            {
                deletedObbebexWhitelist.ProcessData.Remove(itemToRemove);
                _whiteListRepository.SaveDeletedObbebexWhitelist(deletedObbebexWhitelist);
            }
            else
            {
                //Normalfall, Element wird der Whitelist hinzugefügt
                WhiteList userWhitelist = _whiteListRepository.GetUserWhitelist();
                userWhitelist.ProcessData.Add(whitelistProcess);
                _whiteListRepository.SaveUserWhitelist(userWhitelist);
            }
        }

        /// <summary>
        /// The downloaded file itself is never edited, so an excluded entry stays hidden after
        /// later downloads. A path present in both lists is only excluded, and its user copy stays
        /// in GetAll's result. When the path is in neither list, Remove receives null and changes
        /// nothing, yet the unchanged user list is still saved.
        /// </summary>
        public void DeleteFromWhiteList(ProcessData whitelistProcess)
        {
            var itemToDelete = _whiteListRepository.GetObbebexWhitelist().ProcessData.FirstOrDefault(entry => entry.ExecutableFullPath == whitelistProcess.ExecutableFullPath);

            //Standardfall, Element soll aus der Herstellerwhitelist entfernt werden (gelsittet nicht aubs der Benutzerliste)
            if (itemToDelete != null)
            {
                WhiteList deletedObbebexWhitelist = _whiteListRepository.GetDeletedObbebexWhitelist();
                deletedObbebexWhitelist.ProcessData.Add(itemToDelete);
                _whiteListRepository.SaveDeletedObbebexWhitelist(deletedObbebexWhitelist);
            }
            else
            {
                //Außnahmefall; Elemente von der Benutzerwhitelist löschen
                WhiteList userWhitelist = _whiteListRepository.GetUserWhitelist();
                var userItem = userWhitelist.ProcessData.FirstOrDefault(entry => entry.ExecutableFullPath == whitelistProcess.ExecutableFullPath);
                userWhitelist.ProcessData.Remove(userItem);
                _whiteListRepository.SaveUserWhitelist(userWhitelist);

            }
        }

        /// <summary>
        /// Empties the user list but keeps its stored Version.
        /// </summary>
        public void DeleteUserWhitelist()
        {
            var list = _whiteListRepository.GetUserWhitelist();
            list.ProcessData.Clear();
            _whiteListRepository.SaveUserWhitelist(list);
        }

        /// <summary>
        /// Clearing the exclusion list makes every downloaded entry visible again.
        /// </summary>
        public void RestorObbebexWhitelist()
        {
            var list = _whiteListRepository.GetDeletedObbebexWhitelist();
            list.ProcessData.Clear();
            _whiteListRepository.SaveDeletedObbebexWhitelist(list);
        }
    }
}
