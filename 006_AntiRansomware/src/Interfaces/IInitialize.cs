/*
 * Contract for a second setup step run after construction, as in MainWindowViewModel.
 */
namespace AntiRansomware.Interfaces
{
    interface IInitialize
    {
        void Initialize();
    }
}
