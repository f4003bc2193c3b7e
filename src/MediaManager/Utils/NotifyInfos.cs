namespace MediaManager
{
    /// <summary>
    /// One shell change notification: the event and the first path it names (e.g. a drive root).
    /// Shell32.NotificationReceipt adds these to NotificationsReceived.
    /// </summary>
    public class NotifyInfos
    {
        private MediaManager.Utils.Shell32.SHCNE m_notification;
        private string m_item1 = string.Empty;
        private string m_item2 = string.Empty;

        public NotifyInfos(MediaManager.Utils.Shell32.SHCNE notification)
        {
            m_notification = notification;
        }

        public MediaManager.Utils.Shell32.SHCNE Notification
        {
            get { return m_notification; }
            set { m_notification = value; }
        }

        public string Item1
        {
            get { return m_item1; }
            set { m_item1 = value; }
        }

        public string Item2
        {
            get { return m_item2; }
            set { m_item2 = value; }
        }
    }
}
