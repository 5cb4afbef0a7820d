// Stand-in for the maker's AbDefault library (no registry serves it): base of the general and support
// settings pages.
using System.Collections.Generic;
using AbCommons.Models;
using AbCommons.ViewModels;
using AbLog.Commons.Interfaces;

namespace AbDefault.ViewModel.ViewModels.Settings
{
    public class SettingsViewModelBase : BaseViewModel
    {
        public SettingsViewModelBase(AppInformation appInformation, BaseSettings settings, IAbLogger log, AbLanguage.Language language, string userEmail)
        {
            AppInformation = appInformation;
            UserEmail = userEmail;
        }

        public AppInformation AppInformation { get; }

        public string UserEmail { get; }

        /// <summary>
        /// Files sent along with the log files to the support.
        /// </summary>
        public List<string> AdditionalLogFiles { get; } = new List<string>();
    }
}
