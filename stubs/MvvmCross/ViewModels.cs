// Stands in for MvvmCross's view models, application, app start, bundles and view model requests.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run at once on the calling thread here, while MvvmCross by default dispatches
        /// the change event to the main thread.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public void RaiseAllPropertiesChanged() => RaisePropertyChanged(string.Empty);
    }

    public interface IMvxViewModel : INotifyPropertyChanged
    {
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    /// <summary>
    /// This stub view model has no lifecycle methods such as Initialize or ViewAppeared, which
    /// MvvmCross view models provide.
    /// </summary>
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }
        public IDictionary<string, string> Data { get; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            PresentationValues = presentationBundle?.Data ?? new Dictionary<string, string>();
        }
        public Type ViewModelType { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModel, IMvxBundle presentationBundle = null)
            : base(viewModel.GetType(), presentationBundle)
        {
            ViewModelInstance = viewModel;
        }
        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        /// <summary>The creatable classes of the assembly that holds the application.</summary>
        protected IEnumerable<Type> CreatableTypes() => GetType().GetTypeInfo().Assembly.CreatableTypes();

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton(typeof(IMvxAppStart), typeof(TMvxAppStart));
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            // The application argument is ignored here, while MvvmCross keeps it for the app start
            // to use.
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        public void Start(object hint = null) => NavigateToFirstViewModel(hint).GetAwaiter().GetResult();

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
