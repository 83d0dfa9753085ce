/*
 * An empty marker interface; MenuModel constrains its view-model parameter to
 * MvxViewModel<IParam>.
 */
using MvvmCross.ViewModels;

namespace Landatra.Mobile.Core.Standard.Interface
{
    public interface IParam
    {
       
    }
}
