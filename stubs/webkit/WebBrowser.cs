// Stand-in for a browser engine (a renderer), which Debian's Mono does not have for WinForms'
// WebBrowser. It fetches a page over HTTP (through http_proxy), keeps its elements and attributes as
// a tree and raises LoadFinished on the UI thread after Navigate has returned. It draws nothing and
// has no layout, so GetElement(x, y) answers the element of the latest pointer event. Members that
// nothing in the program reaches throw NotSupportedException.
using System;
using System.Net;
using System.Text;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        Document document;
        SynchronizationContext uiContext;
        int loadCount;

        internal static NotSupportedException No()
        {
            return new NotSupportedException("The stand-in browser engine does not do this.");
        }

        public bool Load(IntPtr handle, int width, int height)
        {
            return true;
        }

        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { throw No(); }
        public void Render(string html) { throw No(); }
        public void Render(string html, string uri, string contentType) { throw No(); }
        public void ExecuteScript(string script) { throw No(); }
        public bool Initialized { get { return true; } }
        public IWindow Window { get { throw No(); } }
        public IDocument Document { get { return document; } }
        public bool Offline { get { return false; } set { throw No(); } }
        public INavigation Navigation { get { return this; } }

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        /// <summary>Fetches the page, then raises LoadFinished through the UI thread's queue.</summary>
        public void Go(string url)
        {
            uiContext = SynchronizationContext.Current ?? uiContext;
            string html = "";
            if (url != "about:blank")
            {
                try
                {
                    WebClient client = new WebClient();
                    client.Encoding = Encoding.UTF8;
                    html = client.DownloadString(url);
                }
                catch (WebException)
                {
                    // An unreachable page loads as an empty document, as a browser shows its error page.
                }
            }
            Document loaded = new Document(url, html);
            int load = ++loadCount;
            uiContext.Post(state =>
            {
                if (load != loadCount) return; // a later Navigate or Stop has replaced this load
                document = loaded;
                LoadFinishedEventHandler handler = LoadFinished;
                if (handler != null) handler(this, new LoadFinishedEventArgs(url));
            }, null);
        }

        public void Go(string url, LoadFlags flags) { Go(url); }

        public void Stop()
        {
            loadCount++;
        }

        public bool Back() { throw No(); }
        public bool Forward() { throw No(); }
        public void Home() { throw No(); }
        /// <summary>Loads the current page again (WinForms asks for this when the form's Enabled changes).</summary>
        public void Reload()
        {
            if (document != null) Go(document.Url);
        }

        public void Reload(ReloadOption option) { Reload(); }
        public void Go(int index) { throw No(); }
        public void Go(int index, bool relative) { throw No(); }
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return 0; } }
    }
}
