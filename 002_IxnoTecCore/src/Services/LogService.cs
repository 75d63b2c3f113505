/*
 * Writes application logs in two ways: through Serilog to daily rolling files under the local
 * application data folder, and as documents inserted into MongoDB collections. The constructor
 * replaces the process-wide static Log.Logger. Every file-logging method here writes through that
 * static logger, not an instance field, so the last LogService constructed sets the configuration
 * for the whole process. Category methods attach a "LogLevel" property that routes the event to a
 * per-category file as well as the level-based files. Exception text for both the file and Mongo
 * paths comes from GetExceptionMessage.
 */
using JsonDataClass.Mongo;
using MongoDB.Driver;
using Serilog;
using Serilog.Context;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace IxnoTec.Core.Services
{
    public class LogService
    {
        /// <summary>
        /// Used only by the LogMongo* methods; file logging does not touch it.
        /// </summary>
        private readonly IMongoDatabase _database;

        /// <summary>
        /// Any event at Debug or above reaches debug.log, Information or above also reaches
        /// info.log, and Error or above also reaches error.log. Map adds a fourth sink keyed on the
        /// LogLevel property and uses "General" when the property is absent. So LogError events
        /// also land in GENERAL/General-.log, and LogSync events in SYNC/sync-.log. Daily rolling
        /// puts the date into each file name and keeps seven files per sink. Each file is capped at
        /// 1 GiB; with size rolling off, events past the cap are dropped until the next day's file.
        /// </summary>
        public LogService(IMongoDatabase database)
        {
            _database = database;

            // Define the base log directory
            var baseLogDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxnoTec", "logs");

            // Ensure the directory exists
            Directory.CreateDirectory(baseLogDir);

            // Set up Serilog
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(
                    path: Path.Combine(baseLogDir, "info.log"),
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1_073_741_824,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(1),
                    rollingInterval: RollingInterval.Day,
                    rollOnFileSizeLimit: false,
                    retainedFileCountLimit: 7)
                .WriteTo.File(
                    path: Path.Combine(baseLogDir, "debug.log"),
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Debug,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1_073_741_824,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(1),
                    rollingInterval: RollingInterval.Day,
                    rollOnFileSizeLimit: false,
                    retainedFileCountLimit: 7)
                .WriteTo.File(
                    path: Path.Combine(baseLogDir, "error.log"),
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Error,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1_073_741_824,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(1),
                    rollingInterval: RollingInterval.Day,
                    rollOnFileSizeLimit: false,
                    retainedFileCountLimit: 7)
                .WriteTo.Map(
                    "LogLevel",
                    "General",
                    (level, wt) => wt.File(
                        path: Path.Combine(baseLogDir, level.ToUpper(), $"{level}-.log"),
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        fileSizeLimitBytes: 1_073_741_824,
                        shared: true,
                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                        rollingInterval: RollingInterval.Day,
                        rollOnFileSizeLimit: false,
                        retainedFileCountLimit: 7)
                )
                .CreateLogger();
        }

        /// <summary>
        /// This event has no LogLevel property, so besides the level files it goes to the General
        /// sink. Any exception from Serilog is swallowed here so logging cannot interrupt the
        /// caller, and each category method below follows the same pattern.
        /// </summary>
        public void LogWrite(string strLog)
        {
            try
            {
                Log.Information("General Information: {@Log}", strLog);
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// This is the only method that logs at Error level, so it is the only one that reaches
        /// error.log. The exception object is passed too, so the {Exception} token appends its full
        /// text after the condensed message. A null ex throws inside the try and nothing is logged.
        /// </summary>
        public void LogError(string function, Exception ex)
        {
            try
            {
                Log.Error(ex, "{@Function} Error Information: {@Error}", function, GetExceptionMessage(ex));
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// The "sync" key routes the event to SYNC/sync-.log, and as an Information event it also
        /// reaches info.log and debug.log.
        /// </summary>
        public void LogSync(string function, string log)
        {
            try
            {
                Log.ForContext("LogLevel", "sync").Information("{Function} Information: {Log}", function, log);
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// This logs at Information even though it carries exception text, so it goes to
        /// SYNC_ERROR/sync_error-.log, info.log and debug.log but not error.log. The reader, alarm
        /// and UI error methods below behave the same way.
        /// </summary>
        public void LogSyncError(string function, Exception ex)
        {
            try
            {
                Log.ForContext("LogLevel", "sync_error").Information("{Function} Reader Error: {Log}", function, GetExceptionMessage(ex));
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Both directions share the "api" file; only the message text tells outgoing from
        /// incoming.
        /// </summary>
        public void LogIntegration(string function, string strLog, bool outgoing)
        {
            try
            {
                if (outgoing)
                {
                    Log.ForContext("LogLevel", "api").Information("{Function} Integration Information (Outgoing): {Log}", function, strLog);
                }
                else
                {
                    Log.ForContext("LogLevel", "api").Information("{Function} Integration Information (Incoming): {Log}", function, strLog);
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Scan events go to SCAN/scan-.log with only the barcode and no function name.
        /// </summary>
        public void LogScanning(string barcode)
        {
            try
            {
                Log.ForContext("LogLevel", "scan").Information("Detected: {Barcode}", barcode);
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// The "reader" and "reader_error" keys give separate folders, so a reader's normal and
        /// error lines never mix in one file.
        /// </summary>
        public void LogReader(string function, string log)
        {
            try
            {
                Log.ForContext("LogLevel", "reader").Information("{Function} Information: {Log}", function, log);
            }
            catch (Exception)
            {
            }
        }
        public void LogReaderError(string function, Exception ex)
        {
            try
            {
                Log.ForContext("LogLevel", "reader_error").Information("{Function} Reader Error: {Log}", function, GetExceptionMessage(ex));
            }
            catch (Exception)
            {

            }

        }
        public void LogAlarm(string function, string log)
        {
            try
            {
                Log.ForContext("LogLevel", "alarm").Information("{Function} Information: {Log}", function, log);
            }
            catch (Exception)
            {

            }

        }
        public void LogAlarmError(string function, Exception ex)
        {
            try
            {
                Log.ForContext("LogLevel", "alarm_error").Information("{Function} Alarm Error: {Log}", function, GetExceptionMessage(ex));
            }
            catch (Exception)
            {

            }

        }
        public void LogUI(string function, string log)
        {
            try
            {
                Log.ForContext("LogLevel", "ui").Information("{Function} Information: {Log}", function, log);
            }
            catch (Exception)
            {

            }

        }
        public void LogUIError(string function, Exception ex)
        {
            try
            {
                Log.ForContext("LogLevel", "ui_error").Information("{Function} Information: {Log}", function, GetExceptionMessage(ex));
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// The message comes from at most two levels down the InnerException chain, deepest first,
        /// but the stack trace always comes from the outer exception. Example: A wrapping B
        /// wrapping C gives C.Message, a newline, then "Exception Stack Trace: " and A's trace. A
        /// fourth level D under C is ignored. A null ex throws NullReferenceException.
        /// </summary>
        public string GetExceptionMessage(Exception ex)
        {
            string message = "";
            if (ex.InnerException != null)
            {
                if (ex.InnerException.InnerException != null)
                {
                    message = ex.InnerException.InnerException.Message;
                }
                else
                {
                    message = ex.InnerException.Message;
                }
            }
            else
            {
                message = ex.Message;
            }
            message = message + "\n" + ExceptionInfo(ex);
            return message;
        }

        private string ExceptionInfo(Exception ex)
        {
            // StackTrace is null for an exception that was never thrown, which leaves only the
            // prefix.
            return "Exception Stack Trace: " + ex.StackTrace;
        }


        /// <summary>
        /// Unlike the file methods, the Mongo writers have no try/catch, so a failed insert throws
        /// to the caller. CreatedDate is local time from DateTime.Now.
        /// </summary>
        public void LogMongoException(string operation, string username, Exception ex)
        {
            var exceptioncollection = _database.GetCollection<ExceptionModel>("a_exception_log");
            exceptioncollection.InsertOne(new ExceptionModel
            {
                Path = operation,
                User = username,
                Exception = GetExceptionMessage(ex),
                CreatedDate = DateTime.Now
            });

        }

        /// <summary>
        /// This writes to a_system_log. LogMongoSignalR and LogMongoCloudQuery build the same
        /// LogModel shape and differ only in the target collection.
        /// </summary>
        public void LogMongo(string operation, string username, string posId, string description)
        {
            var logcollection = _database.GetCollection<LogModel>("a_system_log");
            logcollection.InsertOne(new LogModel
            {
                Path = operation,
                User = username,
                PosId = posId,
                Request = description,
                CreatedDate = DateTime.Now
            });
        }

        public void LogMongoSignalR(string operation, string username, string posId, string description)
        {
            var logcollection = _database.GetCollection<LogModel>("a_signalr_log");
            logcollection.InsertOne(new LogModel
            {
                Path = operation,
                User = username,
                PosId = posId,
                Request = description,
                CreatedDate = DateTime.Now
            });
        }

        public void LogMongoCloudQuery(string operation, string username, string posId, string description)
        {
            var logcollection = _database.GetCollection<LogModel>("a_cloud_query_log");
            logcollection.InsertOne(new LogModel
            {
                Path = operation,
                User = username,
                PosId = posId,
                Request = description,
                CreatedDate = DateTime.Now
            });

        }

    }
}
