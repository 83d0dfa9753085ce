/*
 * Shows one slide image: when navigated to with a PieceModel, Prepare copies it into the bindable
 * Image property, which raises a change notification on each set.
 */
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class PerformanceSlideImageViewModel : LandatraBaseViewModel
    {
        private string _image;
        public string Image
        {
            get { return _image; }
            set { _image = value; RaisePropertyChanged(() => Image); }
        }

        public override void Prepare(IParam parameter)
        {
            var pieceModel = parameter as PieceModel;
            if (pieceModel != null)
            {
                // Image takes the piece's Title; any other parameter leaves Image unchanged.
                Image = pieceModel.Title;
            }
        }
    }
}
