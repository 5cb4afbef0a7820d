/*
 * String constants that name views; each value is identical to its identifier, so code comparing
 * view names can use these constants instead of literals.
 */
namespace AntiRansomware.Model
{
   public class ViewNames
   {
       /// <summary>
       /// Changing a value here changes the string that every user of the constant sends or
       /// compares, while the identifier stays the same.
       /// </summary>
       public const string ScanningView = "ScanningView";

       public const string DirectoryView = "DirectoryView";

       public const string ExplanationView = "ExplanationView";

       public const string WhitelistProcessListView = "WhitelistProcessListView";

       public const string SettingsView = "SettingsView";

       public const string DevView = "DevView";

       public const string GeneralSettingsView = "GeneralSettingsView";

       public const string ProgramSettingsView = "ProgramSettingsView";

       public const string SupportSettingsView = "SupportSettingsView";

       public const string WhySafeModeView = "WhySafeModeView";

       public const string WhatCanIDoView = "WhatCanIDoView";

       public const string UseYoureVirusScannerView = "UseYoureVirusScannerView";

       public const string SafeYourDataView = "SafeYourDataView";

       public const string ChangedFilesView = "ChangedFilesView";

       public const string IdentifyRansomwareView = "IdentifyRansomwareView";

       public const string WhatIsRansomwareView = "WhatIsRansomwareView";

       public const string WhatHappensView = "WhatHappensView";

       public const string ProtectMyselfView = "ProtectMyselfView";

       public const string PreventAttacksView = "PreventAttacksView";

       /// <summary>
       /// The three PreventionHints names differ only in their digit, which is part of both the
       /// identifier and the value.
       /// </summary>
       public const string PreventionHints1View = "PreventionHints1View";

       public const string PreventionHints2View = "PreventionHints2View";

       public const string PreventionHints3View = "PreventionHints3View";
   }
}
