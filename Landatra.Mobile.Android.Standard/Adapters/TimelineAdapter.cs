/*
 * Shows one timeline row per section in a RecyclerView. OnCreateViewHolder inflates timeline_row
 * into the ViewHolder below, and OnBindViewHolder fills in the section's name, its progress, a
 * width that grows with its slide count, and a background that marks the selected section.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Landatra.Mobile.Android.Standard.Helper.CustomControl;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Android.Standard.Adapters
{
    public class TimelineAdapter : RecyclerView.Adapter
    {
        private readonly List<SectionModel> _sections;
        private readonly Activity _activity;

        public TimelineAdapter(List<SectionModel> sections, Activity activity)
        {
            _sections = sections;
            _activity = activity;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var section = _sections[position];
            // OnCreateViewHolder always returns this ViewHolder type, so the cast matches.
            var viewHolder = holder as ViewHolder;
            viewHolder.MTextView.Text = section.Name;
            // Max is assigned before Progress, as a ProgressBar clamps Progress to the current Max.
            viewHolder.ProgressBar.Max = section.MaxProgressValue;
            viewHolder.ProgressBar.Progress = section.Progress;
            var layoutParams = viewHolder.ParentLayout.LayoutParameters;
            // The width is 100 pixels per slide, so a section with 3 slides is 300 pixels wide.
            layoutParams.Width = section.Slides.Count * 100;
            viewHolder.ParentLayout.LayoutParameters = layoutParams;
            // Both colors are ARGB with alpha 0x80, so the selected and unselected backgrounds are
            // both half transparent.
            viewHolder.ParentLayout.SetBackgroundColor(section.IsSelected ? Color.ParseColor("#8000DAE3") : Color.ParseColor("#80000000"));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = _activity.LayoutInflater.Inflate(Resource.Layout.timeline_row, parent, false);
            return new ViewHolder(view);
        }

        public override int ItemCount => _sections.Count;
    }

    /// <summary>
    /// Holds each row's text, progress bar and parent layout, looked up once when the row is
    /// created.
    /// </summary>
    public class ViewHolder : RecyclerView.ViewHolder
    {
        public VerticalTextView MTextView;
        public ProgressBar ProgressBar;
        public RelativeLayout ParentLayout;

        public ViewHolder(View v) : base(v)
        {
            MTextView = v.FindViewById<VerticalTextView>(Resource.Id.text);
            ProgressBar = v.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            ParentLayout = v.FindViewById<RelativeLayout>(Resource.Id.parent_layout_view);
        }
    }
}
