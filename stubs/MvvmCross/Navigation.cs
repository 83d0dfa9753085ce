// Stands in for MvvmCross's navigation service and view presenter contract: creates the view model, prepares it and hands it to the presenter.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private IMvxViewPresenter Presenter => Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        public Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(Create(viewModelType), presentationBundle);

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(Create(viewModelType, vm => ((IMvxViewModel<TParameter>)vm).Prepare(param)), presentationBundle);

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
            => Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default) => Presenter.Close(viewModel);

        /// <summary>Constructs the view model with injection, then prepares it with the parameter.</summary>
        private static IMvxViewModel Create(Type viewModelType, Action<IMvxViewModel> prepare = null)
        {
            // Only constructs and prepares; MvvmCross then also runs the view model's Initialize,
            // which this stub has no step for.
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            prepare?.Invoke(viewModel);
            return viewModel;
        }

        private Task<bool> Show(IMvxViewModel viewModel, IMvxBundle presentationBundle)
            => Presenter.Show(new MvxViewModelInstanceRequest(viewModel, presentationBundle));
    }
}
