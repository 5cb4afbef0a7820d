/*
 * Drives a four-page explanation whose pages are chosen by four radio-button flags that act as one
 * selection. Setting any flag to true clears the other three and loads that page's header,
 * message, close-button text and password or link visibility from application resources.
 * Initialise subscribes and opens page one. A language change re-runs the setters to reload the
 * texts, and left or right key presses cycle through the pages while the view is visible. Closing
 * marks the explanation as seen in settings and publishes a stop event.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using AntiRansomware.Events;
using Caliburn.Micro;
using Action = System.Action;

namespace AntiRansomware.ViewModels
{
    public class ExplanationViewModel : Screen, IHandle<AppLanguageChangedEvent>, IDisposable, IHandle<KeyPressEvent>
    {
        private bool _radioButton1;
        private bool _radioButton2;
        private bool _radioButton3;
        private bool _radioButton4;
        private string _labelHeader;
        private string _labelMessage;
        private bool _tuturial;
        private string _textBlockCloseExplanation;
        private bool _passwortInfoVisible;
        private string _labelPasswortInfo;
        private bool _ransomLinkVisible;
        private readonly IEventAggregator _eventAggregator;

        public ExplanationViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Initialise(bool tuturial)
        {
            _eventAggregator.Subscribe(this);
            Tuturial = tuturial;
            // Setting page one to true already clears the other three flags; the false assignments
            // that follow only raise notifications.
            RadioButton1 = true;
            RadioButton2 = false;
            RadioButton3 = false;
            RadioButton4 = false;
        }
        
        /// <summary>
        /// NormalModeViewModel passes false when it initialises this model.
        /// </summary>
        public bool Tuturial
        {
            get { return _tuturial; }
            set
            {
                _tuturial = value;
                NotifyOfPropertyChange("Tuturial");
            }
        }

        public string TextBlockCloseExplanation
        {
            get { return _textBlockCloseExplanation; }
            set
            {
                _textBlockCloseExplanation = value;
                NotifyOfPropertyChange("TextBlockCloseExplanation");
            }
        }

        public string LabelHeader
        {
            get { return _labelHeader; }
            set
            {
                _labelHeader = value;
                NotifyOfPropertyChange("LabelHeader");
            }
        }

        public string LabelMessage
        {
            get { return _labelMessage; }
            set
            {
                _labelMessage = value;
                NotifyOfPropertyChange("LabelMessage");
            }
        }

        public string LabelPasswortInfo
        {
            get { return _labelPasswortInfo; }
            set
            {
                _labelPasswortInfo = value;
                NotifyOfPropertyChange("LabelPasswortInfo");
            }
        }

        public bool PasswortInfoVisible
        {
            get { return _passwortInfoVisible; }
            set
            {
                _passwortInfoVisible = value;
                NotifyOfPropertyChange("PasswortInfoVisible");
            }
        }

        public bool RansomLinkVisible
        {
            get { return _ransomLinkVisible; }
            set
            {
                _ransomLinkVisible = value;
                NotifyOfPropertyChange("RansomLinkVisible");
            }
        }

        public void CloseExplanationClick()
        {
            // The seen flag is saved before the stop event goes out.
            App.Settings.ExplantionSeen = true;
            App.Settings.Save();
            _eventAggregator.PublishOnUIThread(new StopTuturialEvent());
        }

        public bool RadioButton1
        {
            get { return _radioButton1; }
            set
            {
                _radioButton1 = value;
                // A false value only stores the flag and notifies, and the labels keep the texts
                // of the last selected page. Because of this, the calls that clear the other flags
                // do not recurse back into this branch.
                if (_radioButton1)
                {
                    RadioButton2 = false;
                    RadioButton3 = false;
                    RadioButton4 = false;
                    LabelHeader = Application.Current.Resources["AntiRansomware.ExplanationViewModel.WhatIsRansomware"].ToString();
                    LabelMessage = Application.Current.Resources["AntiRansomware.ExplanationViewModel.BlackmailTrojan"].ToString();
                    TextBlockCloseExplanation = Application.Current.Resources["AntiRansomware.ExplanationViewModel.Skip"].ToString();
                    PasswortInfoVisible = false;
                    RansomLinkVisible = false;
                    // Pages one and two empty this text, page three fills it and page four leaves
                    // it unchanged but hidden.
                    LabelPasswortInfo = "";
                }
                NotifyOfPropertyChange("RadioButton1");
            }
        }

        public bool RadioButton2
        {
            get { return _radioButton2; }
            set
            {
                _radioButton2 = value;
                if (_radioButton2)
                {
                    RadioButton1 = false;
                    RadioButton3 = false;
                    RadioButton4 = false;
                    LabelHeader = Application.Current.Resources["AntiRansomware.ExplanationViewModel.WhatHappens"].ToString();
                    LabelMessage = Application.Current.Resources["AntiRansomware.ExplanationViewModel.Blackmail"].ToString();
                    TextBlockCloseExplanation = Application.Current.Resources["AntiRansomware.ExplanationViewModel.Skip"].ToString();
                    PasswortInfoVisible = false;
                    RansomLinkVisible = false;
                    LabelPasswortInfo = "";
                }
                NotifyOfPropertyChange("RadioButton2");
            }
        }

        public bool RadioButton3
        {
            get { return _radioButton3; }
            set
            {
                _radioButton3 = value;
                if (_radioButton3)
                {
                    RadioButton1 = false;
                    RadioButton2 = false;
                    RadioButton4 = false;
                    LabelHeader = Application.Current.Resources["AntiRansomware.ExplanationViewModel.ProtectMyself"].ToString();
                    LabelMessage = Application.Current.Resources["AntiRansomware.ExplanationViewModel.MonitorsVulnerable"].ToString();
                    TextBlockCloseExplanation = Application.Current.Resources["AntiRansomware.ExplanationViewModel.Skip"].ToString();
                    // Only page three shows the password hint.
                    LabelPasswortInfo = Application.Current.Resources["AntiRansomware.ExplanationViewModel.PasswordReadiness"].ToString();
                    PasswortInfoVisible = true;
                    RansomLinkVisible = false;
                }
                NotifyOfPropertyChange("RadioButton3");
            }
        }

        public bool RadioButton4
        {
            get { return _radioButton4; }
            set
            {
                _radioButton4 = value;
                if (_radioButton4)
                {
                    RadioButton1 = false;
                    RadioButton2 = false;
                    RadioButton3 = false;
                    LabelHeader = Application.Current.Resources["AntiRansomware.ExplanationViewModel.IdentifyRansomware"].ToString();
                    LabelMessage = Application.Current.Resources["AntiRansomware.ExplanationViewModel.SafeMode"].ToString();
                    // Page four uses the Done text instead of Skip.
                    TextBlockCloseExplanation = Application.Current.Resources["AntiRansomware.ExplanationViewModel.Done"].ToString();
                    PasswortInfoVisible = false;
                    RansomLinkVisible = true;
                }
                NotifyOfPropertyChange("RadioButton4");
            }
        }

        public void ShowPasswortInfo()
        {
            _eventAggregator.PublishOnUIThread(new ShowInfoDialogEvent(Application.Current.Resources["AntiRansomware.ExplanationViewModel.ChangePassword"].ToString()));
        }

        public void Handle(AppLanguageChangedEvent message)
        {
            // Each flag is reassigned its own value, so only the one set to true re-runs its
            // branch, and that reloads the page texts from the resources of the new language.
            RadioButton1 = _radioButton1;
            RadioButton2 = _radioButton2;
            RadioButton3 = _radioButton3;
            RadioButton4 = _radioButton4;
        }

        public void OpenRansomLink()
        {
            // Opens the address through Process.Start. Unlike
            // IdentifyRansomwareViewModel.OpenLink, it records no incident time.
            System.Diagnostics.Process.Start("www.NoMoreRansom.org");
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }


        public Visibility vis { get; set; }

        public void Handle(KeyPressEvent message)
        {
            // Key events reach every subscriber, so they are acted on only when this view exists
            // and is visible; GetView returns null before a view is attached.
            if (GetView()!=null && ((UIElement) GetView()).IsVisible)
            {

                // Left moves one page back and wraps around: 1 to 4, 2 to 1, 3 to 2, 4 to 3. The
                // else-if chain looks only at the first flag that is true.
                if (message.PressedKey == Key.Left)
                {
                    if (RadioButton1)
                    {
                        RadioButton4 = true;
                    }
                    else if (RadioButton2)
                    {
                        RadioButton1 = true;
                    }
                    else if (RadioButton3)
                    {
                        RadioButton2 = true;
                    }
                    else if (RadioButton4)
                    {
                        RadioButton3 = true;
                    }
                }
                // Right moves one page forward and wraps around: 1 to 2, 2 to 3, 3 to 4, 4 to 1.
                if (message.PressedKey == Key.Right)
                {
                    if (RadioButton1)
                    {
                        RadioButton2 = true;
                    }
                    else if (RadioButton2)
                    {
                        RadioButton3 = true;
                    }
                    else if (RadioButton3)
                    {
                        RadioButton4 = true;
                    }
                    else if (RadioButton4)
                    {
                        RadioButton1 = true;
                    }
                }
            }
        }
    }
}
