using System;
using log4net;

namespace MediaManager.Utilities
{
    /// <summary>
    /// Hands a log4net logger to the engine's device and licence helpers, which log through it
    /// under the given type's name.
    /// </summary>
    public class Log4NetWrapper
    {
        private readonly ILog m_log;
        private readonly Type m_type;

        public Log4NetWrapper(ILog log, Type type)
        {
            m_log = log ?? LogManager.GetLogger(type);
            m_type = type;
        }

        public void Debug(string message) { m_log.Debug(message); }
        public void Info(string message) { m_log.Info(message); }
        public void Warn(string message) { m_log.Warn(message); }
        public void Error(string message) { m_log.Error(message); }
    }
}
