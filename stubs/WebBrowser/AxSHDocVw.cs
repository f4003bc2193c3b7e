// Stands in for the web browser control's event types (AxSHDocVw): the arguments and handlers of the
// BeforeNavigate2, NavigateComplete2 and NavigateError events that the skinned browser control raises.
namespace AxSHDocVw
{
    public class DWebBrowserEvents2_BeforeNavigate2Event
    {
        public object pDisp;
        public object uRL;
        public object flags;
        public object targetFrameName;
        public object postData;
        public object headers;
        public bool cancel;

        public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
            this.flags = flags;
            this.targetFrameName = targetFrameName;
            this.postData = postData;
            this.headers = headers;
            this.cancel = cancel;
        }
    }

    public class DWebBrowserEvents2_NavigateComplete2Event
    {
        public object pDisp;
        public object uRL;

        public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
        }
    }

    public class DWebBrowserEvents2_NavigateErrorEvent
    {
        public object pDisp;
        public object uRL;
        public object frame;
        public object statusCode;
        public bool cancel;

        public DWebBrowserEvents2_NavigateErrorEvent(object pDisp, object uRL, object frame, object statusCode, bool cancel)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
            this.frame = frame;
            this.statusCode = statusCode;
            this.cancel = cancel;
        }
    }

    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);
}
