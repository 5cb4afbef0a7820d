/*
 * Support settings page built on the shared settings base, fed with the application's info,
 * settings, log, language and registered user email. It adds the user whitelist file to the extra
 * log files.
 */
using AbDefault;
using AbDefault.ViewModel.ViewModels.Settings;
using AbRegistration;
using AntiRansomware.Repository;

namespace AntiRansomware.ViewModels
{
    public class SupportSettingsViewModel : SettingsViewModelBase
    {
        public SupportSettingsViewModel() : base(AbstractApplication.AppInformation, App.Settings,
            AbstractApplication.Log, AbstractApplication.Language, AbRegistrationFacade.GetUserEmail())
        {
            this.SetAdditionalLogfiles();
        }

        private void SetAdditionalLogfiles()
        {
            // Clearing first makes the user whitelist path the only extra entry, whatever the base
            // put there.
            this.AdditionalLogFiles.Clear();

            var userWhitelistPath = WhiteListRepository.GetUserWhitelistFullName();
            this.AdditionalLogFiles.Add(userWhitelistPath);
        }
    }
}
