/*
 * Feeds the shared settings base the app information, the app's settings object, the log, the
 * language and the registered user's email, all read once at construction.
 */
using AbDefault;
using AbDefault.ViewModel.ViewModels.Settings;
using AbRegistration;

namespace AntiRansomware.ViewModels
{
    public class GeneralSettingsViewModel : SettingsViewModelBase
    {
        public GeneralSettingsViewModel() : base(AbstractApplication.AppInformation,
            App.Settings, AbstractApplication.Log, AbstractApplication.Language,
            AbRegistrationFacade.GetUserEmail())
        {
        }
    }
}
