/*
 * Configures NLog once, in a static initializer, to write Info and above to a daily log file in
 * the logs folder under the application data path. It then exposes a Microsoft.Extensions.Logging
 * factory backed by NLog. The first use of LoggerFactory runs this setup and creates the folders
 * as needed. LoggerProvider adapts any ILoggerFactory to the ILoggerProvider interface.
 */
using GHGit.Core.FileSystem;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Extensions.Logging;
using NLog.Targets;
using System.IO;

namespace GHGit.Core.Utilities
{
    public static class LoggerFactory
    {
        /// <summary>
        /// Initialised once, on the first access to the class, and that access also replaces
        /// LogManager.Configuration globally.
        /// </summary>
        private static readonly ILoggerFactory _loggerFactory = CreateLoggerFactory();

        public static ILoggerFactory LoggerFactoryInstance => _loggerFactory;

        private static ILoggerFactory CreateLoggerFactory()
        {
            var logDir = Path.Combine(DirectoryUtils.GetValidAppDataPath(), "logs");
            DirectoryUtils.EnsureDirectoryExists(logDir);

            // NLog expands the ${date} layout renderer when writing, so each day gets its own file
            // name.
            var fileName = Path.Combine(logDir, "app-${date:format=yyyy-MM-dd}.log");

            // NLog config
            var config = new NLog.Config.LoggingConfiguration();

            // Archived files take the log file name plus a rolling number and a .gz extension.
            var fileTarget = new FileTarget("logfile")
            {
                FileName = fileName,
                Layout = "${longdate} [${level}] ${message} ${exception}",

                // Archive settings:
                ArchiveFileName = fileName + ".{#####}.gz",   // numbered
                ArchiveNumbering = ArchiveNumberingMode.Rolling, // or 'Date', 'Sequence'
                MaxArchiveFiles = 7             // e.g. keep last 7 archives
            };

            config.AddTarget(fileTarget);
            config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, fileTarget);

            // Apply NLog configuration
            LogManager.Configuration = config;

            return Microsoft.Extensions.Logging.LoggerFactory.Create(builder =>
            {
                // Removing the default providers leaves NLog as the only sink.
                builder.ClearProviders();
                builder.AddNLog();
            });
        }

        public static ILogger<T> CreateLogger<T>()
        {
            return _loggerFactory.CreateLogger<T>();
        }
    }

    public class LoggerProvider : ILoggerProvider
    {
        private readonly ILoggerFactory _loggerFactory;

        public LoggerProvider(
            ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName)
        {
            return _loggerFactory.CreateLogger(categoryName);
        }

        /// <summary>
        /// The provider owns the factory it wraps and disposes it along with itself.
        /// </summary>
        public void Dispose()
        {
            _loggerFactory?.Dispose();
        }
    }
}
