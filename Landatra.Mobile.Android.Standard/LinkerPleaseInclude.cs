/*
 * Reference class for the Xamarin linker. Each method subscribes to or assigns events and
 * properties that MvvmCross data binding reaches by reflection, such as Click, TextChanged,
 * CheckedChange, ProgressChanged, CollectionChanged and CanExecuteChanged. Because compiled code
 * now uses those members, linked builds keep them. The handler bodies only read or write back the
 * same members.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.IoC;

namespace Landatra.Mobile.Android.Standard
{
    public class LinkerPleaseInclude
    {
        [MvvmCross.Preserve(AllMembers = true)]
        public void Include(MvxPropertyInjector injector)
        {
            // Constructing MvxPropertyInjector directly references its parameterless constructor,
            // so the linker keeps it.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) =>
            {
                var s = e.PropertyName;
            };
        }

        public void Include(View view)
        {
            view.Click += (s, e) => view.ContentDescription = view.ContentDescription ?? "";
        }

        public void Include(EditText editText)
        {
            editText.TextChanged += (sender, args) => editText.Text = editText.Text ?? "";
            editText.Hint = editText.Hint ?? "";
        }

        public void Include(Button button)
        {
            button.Click += (s, e) => button.Text = button.Text ?? "";
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(TextView text)
        {
            text.TextChanged += (sender, args) => text.Text = text.Text ?? "";
            text.AfterTextChanged += (sender, args) => text.Text = text.Text ?? "";
            text.Hint = text.Hint ?? "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(INotifyCollectionChanged changed)
        {
            // The interpolated string reads each NotifyCollectionChangedEventArgs property a
            // collection binding uses, so their getters are referenced.
            changed.CollectionChanged +=
                (s, e) => { var test = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}"; };
        }

        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) =>
            {
                // Calling CanExecute and Execute with a null parameter references both ICommand
                // methods alongside the CanExecuteChanged event.
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(LinearLayout layout)
        {
            layout.Click += (s, e) => layout.Visibility = layout.Visibility - 1;
        }

        public static void Include(ProgressBar progressBar)
        {
            // Reading and writing Visibility references both accessors of that property.
            progressBar.Click += (s, e) => progressBar.Visibility -= 1;
        }
    }
}
