/*
 * Builds one ViewPager page per slide in the view model, showing that slide's HTML from the
 * performance repository in a WebView. The HTML is wrapped in white text and followed by
 * @font-face rules and a script that sends taps on images, links and sign-up buttons to a
 * PerformanceSlideJavaScriptInterface registered under the name "Android". WebViews are kept in a
 * dictionary keyed by page position, so DestroyItem, RemoveAll and ChangeTextZoom can reach them.
 * Count reads the view model's slide list directly, so Clear and UpdateSlides change that list and
 * then call NotifyDataSetChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Java.Interop;
using Java.Lang;
using MvvmCross;
using Landatra.Mobile.Android.Standard.Views;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;
using Exception = System.Exception;
using Object = Java.Lang.Object;
using String = Java.Lang.String;
using View = Android.Views.View;

namespace Landatra.Mobile.Android.Standard.Adapters
{
    public class PerformanceSlideAdapter : PagerAdapter
    {
        /// <summary>
        /// The view serves as the Android Context for inflating pages and creating WebViews, and
        /// each page's JavaScript interface gets it too.
        /// </summary>
        private readonly PerformanceSlideView _context;
        private readonly PerformanceSlideViewModel _viewModel;
        private readonly string _scripts;
        private IPerformanceRepository iPerformanceRepository;
        /// <summary>
        /// Maps pager position to the WebView shown there; CashWebView adds entries and
        /// DestroyWebView removes them.
        /// </summary>
        private Dictionary<int, WebView> _webViews = new Dictionary<int, WebView>();
        /// <summary>
        /// Text zoom percentage given to each WebView when its page is built; after changing it,
        /// call ChangeTextZoom to update pages already built.
        /// </summary>
        public int TextZoom = 90;

        public PerformanceSlideAdapter(PerformanceSlideView context, PerformanceSlideViewModel viewModel, string scripts)
        {
            _context = context;
            _viewModel = viewModel;
            _scripts = scripts;
            iPerformanceRepository = Mvx.IoCProvider.Resolve<IPerformanceRepository>();
        }

        public override int Count
        {
            // The count is read from the live Slides list, so it changes as soon as that list
            // changes.
            get { return _viewModel.Slides.Count; }
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
            var slide = _viewModel.Slides[position];
            // The page is inflated without attaching it to the container; it is attached
            // explicitly once the WebView is in place.
            var view = inflater.Inflate(Resource.Layout.pager_slide__home, container, false);
            var content = view.FindViewById<LinearLayout>(Resource.Id.ll_content);

            // A cached WebView is reused; CashWebView keeps it, as it is the one cached.
            var webView = _webViews.ContainsKey(position) ? _webViews[position] : new WebView(_context);
            webView.Settings.TextZoom = TextZoom;
            webView.SetBackgroundColor(Color.Transparent);
            webView.SetLayerType(LayerType.Software, null);
            webView.Settings.JavaScriptEnabled = true;
            // The content may be null; the next step puts an empty div in its place.
            var data = iPerformanceRepository.GetContent(slide, _viewModel.Performance.Id);
            var style = "<div style='color:#FFFFFF'>{0}</div>";
            // Empty href attributes are rewritten to javascript:void(0), so tapping such a link
            // does not navigate. All content sits in a div with white text, on top of the
            // transparent WebView background.
            var summaryJS = new Java.Lang.StringBuilder(string.Format(style, data?.Replace("href=''", "href=\"javascript:void(0)\"") ?? "<div></div>"));
            // Maps these font-family names to remote font files, so slide content that names one
            // of these families can load it.
            summaryJS.Append("" +
                "<style>" +
                "@font-face {" +
                    "font-family: Arial Black;" +
                    "src: url('https://cdn.example/fonts/ArialBlack.ttf');" +
                "}" +
                "@font-face {" +
                    "font-family: Comic Sans MS;" +
                    "src: url('https://cdn.example/fonts/ComicSansMS.ttf');" +
                "}" +
                "@font-face {" +
                    "font-family: Courier New;" +
                    "src: url('https://cdn.example/fonts/CourierNew.ttf');" +
                "}" +
                "@font-face {" +
                    "font-family: Impact;" +
                    "src: url('https://cdn.example/fonts/impact.ttf');" +
                "}" +
                "@font-face {" +
                    "font-family: Tahoma;" +
                    "src: url('https://cdn.example/fonts/Tahoma.ttf');" +
                "}" +
                "@font-face {" +
                    "font-family: Verdana;" +
                    "src: url('https://cdn.example/fonts/Verdana.ttf');" +
                "}" +
                "</style>");
            summaryJS.Append("" +
                "<script>" +
                    "var images = document.getElementsByTagName(\"img\");" +
                    "var link = document.getElementsByTagName(\"a\");" +
                    "var signupButton = document.getElementsByClassName(\"sign_up_btn\");" +
                    "var addEventListner = function () {" +
                        "for (var i = 0; i < images.length; i++) {" +
                            "  images[i].addEventListener(\"click\", showImage)" +
                        "}" +
                    "};" +
                    "var removeEventListner = function () {" +
                        "for (var i = 0; i < images.length; i++) {" +
                            "  images[i].removeEventListener(\"click\", showImage)" +
                        "}" +
                    "};" +
                    "var showImage = function (e) {" +
                        "var url = e.srcElement.src;" +
                        "if (url.indexOf(\"https://\") > -1) {" +
                        "   return;" +
                        "}" +
                        "removeEventListner();" +
                        "Android.showImage(url);" +
                        "setTimeout(function () { addEventListner() }, 2000);" +
                    "};" +
                    "var addAEventListner = function () {" +
                        "for (var i = 0; i < link.length; i++) {" +
                            "  link[i].addEventListener(\"click\", openLink)" +
                        "}" +
                    "};" +
                    "var removeAEventListner = function () {" +
                        "for (var i = 0; i < link.length; i++) {" +
                            "  link[i].removeEventListener(\"click\", openLink)" +
                        "}" +
                    "};" +
                    "var openLink = function (e) {" +
                        "e.preventDefault();" +
                        "var url = e.srcElement.href;" +
                        "if (url.indexOf(\"https://\") < 0 && url.indexOf(\"http://\") < 0) {" +
                        "   return;" +
                        "}" +
                        "removeAEventListner();" +
                        "Android.openBrowser(url);" +
                        "setTimeout(function () { addAEventListner() }, 2000);" +
                    "};" +
                    "var addSEventListner = function () {" +
                        "for (var i = 0; i < signupButton.length; i++) {" +
                            "signupButton[i].addEventListener(\"click\", signup)" +
                        "}" +
                    "};" +
                    "var removeSEventListner = function () {" +
                        "for (var i = 0; i < signupButton.length; i++) {" +
                            "signupButton[i].removeEventListener(\"click\", signup)" +
                        "}" +
                    "};" +
                    "var signup = function (e) {" +
                        "e.preventDefault();" +
                        "removeSEventListner();" +
                        "Android.signup(\"__sign__up__\");" +
                        "setTimeout(function () { addSEventListner() }, 2000);" +
                    "};" +
                    "if (signupButton) { addSEventListner() };" +
                    "addEventListner();" +
                    "addAEventListner();" +
                "</script>");
            // The script reaches this object as "Android". The position is captured so that
            // ShowImage can tell which page the image came from.
            webView.AddJavascriptInterface(new PerformanceSlideJavaScriptInterface(_viewModel, _context, position), "Android");
            var html = string.Format("<!DOCTYPE html><html><body>{0}</body></html>", summaryJS);
            webView.LoadDataWithBaseURL(null, html, "text/html", "UTF-8", null);
            // Must come after setup: if this instance is already cached it stays, and otherwise
            // any older WebView at this position is destroyed.
            CashWebView(position, webView);
            content.AddView(webView);
            container.AddView(view);
            return view;
        }

        public override bool IsViewFromObject(View view, Object @object)
        {
            // InstantiateItem returns the inflated view itself as the page key, so a reference
            // comparison is enough.
            return view == @object;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            var view = (View)@object;
            // The cached WebView is torn down before its page leaves the container.
            DestroyWebView(position);
            container.RemoveView(view);
        }

        //The workaround for possible webView crash until WebView issue will be fixed
        //https://forums.xamarin.com/discussion/35210/how-to-properly-destroy-a-webview-to-avoid-native-webviewclient-e-crash
        private void DestroyWebView(int position)
        {
            // A position with no cached WebView is a no-op. For a cached one, the order is: stop
            // loading, detach the clients, load a blank page, clear stored data, destroy and
            // dispose it, and only then drop the dictionary entry.
            if (!_webViews.ContainsKey(position))
                return;

            var webView = _webViews[position];
            webView.StopLoading();
            webView.SetWebChromeClient(null);
            webView.SetWebViewClient(null);
            webView.LoadDataWithBaseURL("about:blank", "<html></html>", "text/html", "UTF-8", null);
            webView.ClearCache(true);
            webView.ClearHistory();
            webView.ClearFormData();
            webView.ClearSslPreferences();
            webView.Destroy();
            webView.Dispose();
            webView = null;
            _webViews.Remove(position);
        }

        /// <summary>
        /// Add throws on a duplicate key, so any other WebView already cached for this position is
        /// destroyed and removed first.
        /// </summary>
        private void CashWebView(int position, WebView webView)
        {
            // When InstantiateItem reused the cached instance, this returns early; without the
            // check, DestroyWebView would destroy the WebView that is about to be shown.
            if (_webViews.ContainsKey(position) && _webViews[position] == webView)
                return;
            DestroyWebView(position);
            _webViews.Add(position, webView);
        }

        /// <summary>
        /// The keys are copied into a list before the loop, because DestroyWebView removes
        /// dictionary entries while the loop runs.
        /// </summary>
        public void RemoveAll()
        {
            //remove all webviews
            foreach (var position in _webViews.Select(x => x.Key).ToList())
            {
                DestroyWebView(position);
            }
            _webViews.Clear();
        }

        public void ChangeTextZoom()
        {
            // Only the settings of cached WebViews change, so iterating the dictionary directly
            // would also work.
            foreach (var position in _webViews.Select(x => x.Key).ToList())
            {
                var webView = _webViews[position];
                webView.Settings.TextZoom = TextZoom;
            }
        }

        public void Clear()
        {
            // Count becomes 0 after this; the WebView cache is not touched here.
            _viewModel.Slides.Clear();
            NotifyDataSetChanged();
        }

        public void UpdateSlides(List<SlideModel> updatedSlides)
        {
            // New slides are added after the existing ones rather than replacing them.
            _viewModel.Slides.AddRange(updatedSlides);
            NotifyDataSetChanged();
        }
    }

    /// <summary>
    /// Bridge between page script and the app. Each method is marked JavascriptInterface and
    /// exported under the name the script calls.
    /// </summary>
    public class PerformanceSlideJavaScriptInterface : Object
    {
        private readonly PerformanceSlideViewModel _performanceSlideViewModel;
        private readonly PerformanceSlideView _performanceSlideView;
        private readonly int _position;

        public PerformanceSlideJavaScriptInterface(PerformanceSlideViewModel performanceSlideViewModel, PerformanceSlideView performanceSlideView, int position)
        {
            _performanceSlideViewModel = performanceSlideViewModel;
            _performanceSlideView = performanceSlideView;
            _position = position;
        }

        [global::Android.Webkit.JavascriptInterface]
        [Export("showImage")]
        public void showImage(string url)
        {
            // Only Java exceptions thrown by ShowImage are swallowed; .NET exceptions still
            // propagate.
            try
            {
                _performanceSlideView.ShowImage(url, _position);
            }
            catch (Java.Lang.Exception)
            {
                // ignored
            }
        }

        [global::Android.Webkit.JavascriptInterface]
        [Export("openBrowser")]
        public void openBrowser(string url)
        {
            // Null or empty URLs are ignored.
            if (string.IsNullOrEmpty(url))
                return;

            var uri = global::Android.Net.Uri.Parse(url);
            var scheme = uri?.Scheme;
            // Only http and https schemes open a browser; for example, "javascript:void(0)" parses
            // with scheme "javascript" and returns here.
            if (!string.Equals(scheme, "http", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(scheme, "https", StringComparison.OrdinalIgnoreCase))
                return;

            var intent = new Intent(Intent.ActionView, uri);
            intent.AddCategory(Intent.CategoryBrowsable);
            _performanceSlideView.StartActivity(intent);
        }

        [global::Android.Webkit.JavascriptInterface]
        [Export("signup")]
        public void signup(string text)
        {
            // The text argument is not used; the script always passes the same fixed marker.
            _performanceSlideViewModel.RequestSignupWIthBack();
        }
    }
}
