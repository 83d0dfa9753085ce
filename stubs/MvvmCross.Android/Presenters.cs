// Stands in for MvvmCross's Android view presenter: shows a view model as the activity named after it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : Attribute { }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter { }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private readonly List<Type> _viewTypes;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            _viewTypes = androidViewAssemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && typeof(MvxActivity).IsAssignableFrom(t)).ToList();
        }

        protected Activity CurrentActivity => MvxAndroidCurrentTopActivity.Instance.Activity;

        /// <summary>The activity whose view model type is the requested one, else the one named after it ("LoginViewModel" -> "LoginView").</summary>
        protected Type ViewType(Type viewModelType)
        {
            var name = viewModelType.Name.Replace("ViewModel", "View");
            return _viewTypes.FirstOrDefault(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericArguments()[0] == viewModelType)
                   ?? _viewTypes.FirstOrDefault(t => t.Name == name)
                   ?? throw new InvalidOperationException("No view for " + viewModelType.Name);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var context = (Context)CurrentActivity ?? Application.Context;
            var intent = new Intent(context, ViewType(request.ViewModelType));
            // Only an instance request carries anything to the new activity here; a request by
            // type passes no parameters. MvvmCross also serializes the request into the intent's
            // extras.
            if (request is MvxViewModelInstanceRequest instance)
                intent.PutExtra(MvxViewModelHandOver.ExtraKey, MvxViewModelHandOver.Put(instance.ViewModelInstance));
            if (CurrentActivity == null) intent.AddFlags(ActivityFlags.NewTask);
            return intent;
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            OnMainThread(() => ShowIntent(CreateIntentForRequest(request), request));
            return Task.FromResult(true);
        }

        protected virtual void ShowIntent(Intent intent, MvxViewModelRequest request)
        {
            var activity = CurrentActivity;
            if (activity != null) activity.StartActivity(intent);
            else Application.Context.StartActivity(intent);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            OnMainThread(() =>
            {
                var activity = CurrentActivity as MvxActivity;
                if (activity != null && activity.ViewModel == viewModel) activity.Finish();
            });
            return Task.FromResult(true);
        }

        protected static void OnMainThread(Action action) => Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action, false);
    }
}
