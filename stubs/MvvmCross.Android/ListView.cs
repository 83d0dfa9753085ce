// Stands in for MvvmCross's Android list view: items source, item click command and an item template bound to each item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public class MvxListView : ListView
    {
        private IEnumerable _itemsSource;

        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            base.ItemClick += (s, e) =>
            {
                var item = ItemAt(e.Position);
                if (ItemClick != null && ItemClick.CanExecute(item)) ItemClick.Execute(item);
            };
        }

        public new ICommand ItemClick { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged changing) changing.CollectionChanged += OnCollectionChanged;
                Adapter = new MvxItemAdapter(this);
            }
        }

        /// <summary>
        /// Every change to the items builds a whole new adapter, so all rows are made again.
        /// MvvmCross's adapter instead stays in place and notifies the list that its data changed.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Adapter = new MvxItemAdapter(this);

        internal object ItemAt(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        internal new int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        /// <summary>The layout named by the "MvxItemTemplate" attribute ("@layout/name").</summary>
        internal int ItemTemplateId
        {
            get
            {
                if (XmlAttributes == null || !XmlAttributes.TryGetValue("MvxItemTemplate", out var template)) return 0;
                return Context.Resources.GetIdentifier(template.Substring(template.IndexOf('/') + 1), "layout", Context.PackageName);
            }
        }

        private class MvxItemAdapter : BaseAdapter
        {
            private readonly MvxListView _list;

            public MvxItemAdapter(MvxListView list) { _list = list; }

            public override int Count => _list.Count;
            public override Java.Lang.Object GetItem(int position) => null;
            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var inflater = LayoutInflater.From(_list.Context);
                // The recycled convertView is ignored, so each row is inflated and bound anew.
                // MvvmCross's adapter reuses a recycled row made from the same template.
                var view = inflater.Inflate(_list.ItemTemplateId, parent, false);
                var context = new MvxBindingContext();
                MvxLayoutBinder.Bind(view, context);
                context.DataContext = _list.ItemAt(position);
                return view;
            }
        }
    }
}
