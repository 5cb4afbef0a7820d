/*
 * Holds no state or behaviour; its constructor does nothing.
 */
using System.Windows;
using AbCommons.ViewModels;

namespace AntiRansomware.ViewModels
{
    public class LanvenexLogoViewModel : BaseViewModel
    {
        public LanvenexLogoViewModel()
        {
           
        }
    }
}
