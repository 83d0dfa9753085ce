/*
 * Shows one FAQ entry. The entry can arrive through Init or as the navigation parameter in
 * Prepare. A parameter that is not a FaqModel leaves the current entry unchanged.
 */
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class FaqsDetailViewModel : LandatraBaseViewModel
    {
        #region Fields

        private FaqModel _faqModel;
        #endregion

        #region Properties

        public FaqModel FaqModel
        {
            get => _faqModel;
            set
            {
                _faqModel = value;
                RaisePropertyChanged(() => FaqModel);
            }
        }
        #endregion

        public void Init(FaqModel faqModel)
        {
            FaqModel = faqModel;
        }

        public override void Prepare(IParam parameter)
        {
            if (parameter is FaqModel faqModel)
            {
                FaqModel = faqModel;
            }
        }
    }
}
