/*
 * Sign-up form fields on an MvxViewModel, so each setter raises PropertyChanged with its own
 * property name and bindings refresh. The values start null, and nothing here validates them.
 */
using MvvmCross.ViewModels;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class SignupModel : MvxViewModel
    {
        /// <summary>
        /// These are backing fields; set them only through the properties, or bound views are not
        /// notified.
        /// </summary>
        private string _email;

        private string _firstName;

        private string _lastName;

        private string _password;

        /// <summary>
        /// Setting the same value again still raises PropertyChanged, because the setter makes no
        /// equality check.
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }


        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
                RaisePropertyChanged(nameof(LastName));
            }
        }

    }
}
