/*
 * View model with no state of its own; its InitCommands sets up no commands.
 */
namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class HowToUseEncueViewModel : LandatraBaseViewModel
    {
        public HowToUseEncueViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
        }
    }
}
