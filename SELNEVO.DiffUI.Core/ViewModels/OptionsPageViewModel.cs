/*
 * Empty view model for the options page, holding no state or commands.
 */
namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class OptionsPageViewModel : ViewModelBase
    {
        public OptionsPageViewModel()
        {
        }
    }
}
