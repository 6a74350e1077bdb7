/*
 * Sets up log4net once per process and hands out loggers. The static constructor attaches a trace
 * appender and a size-based rolling file appender to the root logger, both using the same pattern,
 * and lets the root log every level. getLog creates a shared LogHelper instance and a logger on
 * first use, then caches that logger for later calls. Create returns loggers by name from the same
 * repository.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace P1Commons
{
    public class LogHelper
    {
        private const string LOG_PATTERN = "%d [%t] %-5p %m%n";

        private static LogHelper logHelper = null;

        private PatternLayout _layout = new PatternLayout();

        private static ILog log = null;

        public LogHelper()
        {
            _layout.ConversionPattern = DefaultPattern;
            _layout.ActivateOptions();
        }

        static LogHelper()
        {
            Hierarchy lg = (Hierarchy)LogManager.GetRepository();
            TraceAppender ta = new TraceAppender();
            PatternLayout pl = new PatternLayout();
            pl.ConversionPattern = LOG_PATTERN;
            pl.ActivateOptions();
            ta.Layout = pl;
            ta.ActivateOptions();
            lg.Root.AddAppender(ta);

            RollingFileAppender rfa = new RollingFileAppender();
            rfa.Layout = pl;
            rfa.AppendToFile = true;
            rfa.RollingStyle = RollingFileAppender.RollingMode.Size;
            // The file rolls over at 4096 KB with up to four backups, so at most five files of
            // about 4 MB each exist.
            rfa.MaxSizeRollBackups = 4;
            rfa.MaximumFileSize = "4096KB";
            // With a static file name, the active file always keeps the name p1.log.
            rfa.StaticLogFileName = true;
            rfa.File = getUserPath() + "p1.log";
            rfa.ActivateOptions();
            lg.Root.AddAppender(rfa);

            lg.Root.Level = Level.All;
            lg.Configured = true;
        }

        /// <summary>
        /// Builds a folder under the roaming application data path and creates it if it is absent.
        /// It returns the path with a trailing backslash, so a file name can be appended directly.
        /// </summary>
        private static string getUserPath()
        {
            string basePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string logPath = basePath + "\\ActiveDirectoryImporter";

            var exists = System.IO.Directory.Exists(logPath);
            if (!exists)
                System.IO.Directory.CreateDirectory(logPath);

            return logPath + "\\";
        }

        public string DefaultPattern
        {
            get
            {
                return LOG_PATTERN;
            }
        }

        public PatternLayout DefaultLayout
        {
            get
            {
                return _layout;
            }
        }

        public void AddAppender(IAppender appender)
        {
            Hierarchy lg = (Hierarchy)LogManager.GetRepository();
            lg.Root.AddAppender(appender);
        }

        public static ILog Create(string name)
        {
            return LogManager.GetLogger(name);
        }
 
        private static void InitializeLogging()
        {
            if (logHelper == null)
                logHelper = new LogHelper();

            // The declaring type of the current method is LogHelper, so the shared logger is
            // always named "LogHelper", whatever class calls getLog.
            log = Create(MethodBase.GetCurrentMethod().DeclaringType.Name);
        }

        public static ILog getLog()
        {
            if (log == null)
                InitializeLogging();

            return log;
        }
    }
}
