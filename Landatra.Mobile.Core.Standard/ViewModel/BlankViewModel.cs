namespace Landatra.Mobile.Core.Standard.ViewModel
{
    /// <summary>
    /// Carries no state or logic beyond the shared base view model.
    /// </summary>
    public class BlankViewModel : LandatraBaseViewModel
    {
    }
}
