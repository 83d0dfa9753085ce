/*
 * Modal dialog contract: two-button and single-button confirms return the user's choice as a bool,
 * and awaitable alerts include one with a custom button object.
 */
using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Interface.UiService
{
    public interface IDialogService
    {
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
        Task<bool> ConfirmSingleButton(string message, string title, string okText = null);
        Task Alert(string message, string title);
        Task Alert(string message, string title, object customButton);

    }
}
