/*
 * Lists FAQs and opens the detail screen for the one tapped. The constructor fills the list from
 * the content service synchronously. Any exception there is swallowed, and the list stays empty
 * because Faqs is set before the load.
 */
using MvvmCross;
using MvvmCross.Commands;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using System;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class FaqsViewModel : LandatraBaseViewModel
    {
        #region Fields

        private List<FaqModel> _faqs;
        private readonly IContentService _contentService;

        #endregion

        #region Constructor
        public FaqsViewModel(IContentService contentService)
        {
            // Assigned before the load, so bindings get an empty list rather than null if GetFaqs
            // throws.
            Faqs = new List<FaqModel>();
            _contentService = contentService;
            try
            {
                InitCommand();
                LoadData();
            }
            catch (Exception)
            {
                // ignored
            }
        }
        #endregion

        #region Properties
        public List<FaqModel> Faqs
        {
            get => _faqs;
            set
            {
                _faqs = value;
                RaisePropertyChanged(() => Faqs);
            }
        }
        /// <summary>
        /// Bound to a tap on a FAQ row; the tapped FaqModel arrives as the parameter.
        /// </summary>
        public MvxCommand<FaqModel> ShowDetailsCommand { get; private set; }
        #endregion

        #region Methods
        private void InitCommand()
        {
            ShowDetailsCommand = new MvxCommand<FaqModel>(ShowDetailsCommandExecute);
        }

        private void LoadData()
        {
            Faqs = _contentService.GetFaqs();
        }

        private void ShowDetailsCommandExecute(FaqModel faqModel)
        {
            // Passes the FaqModel as IParam, which FaqsDetailViewModel.Prepare expects. The call
            // blocks until the navigation task completes.
            Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate<FaqsDetailViewModel, IParam>(faqModel).GetAwaiter().GetResult();
        }
        #endregion
    }
}
