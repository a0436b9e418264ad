/*
 * Writes log lines to a single file, but only when debug output is switched on. The constructor
 * builds the file name from PluginLog.SystemName, using a fixed name when that is empty, and maps
 * it through the file provider taken from the engine context. LogMessageAsync deletes the file
 * once it grows past a size limit and then appends to it. ClearLogFile deletes the file, and
 * ReadAllBytesAsync returns its contents or null. Errors while writing or clearing are swallowed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Nop.Core.Infrastructure;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Logger
{
    public class ZENDATRALogger
    {
        private readonly Nop.Core.Infrastructure.INopFileProvider _fileProvider;
        private readonly bool _showDebugInfo;
        private string _systemName;
        private string _logFilePath;

        /// <summary>
        /// When showDebugInfo is false, every LogMessageAsync call returns before touching the
        /// file.
        /// </summary>
        public ZENDATRALogger(bool showDebugInfo = false)
        {
            _showDebugInfo = showDebugInfo;
            _systemName = PluginLog.SystemName;
            _systemName = _systemName.Replace("ZENDATRA.remove", "ZENDATRA.underscore");

            // An empty name falls back to a fixed one, so the mapped path never has an empty name
            // segment.
            if (_systemName.Length == 0)
            {
                _systemName = "PluginLogTitle";
            }

            // The provider comes from the global engine context, so the engine must be initialized
            // before construction.
            _fileProvider = EngineContext.Current.Resolve<INopFileProvider>();
            _logFilePath = _fileProvider.MapPath("LogFolderPath" + _systemName + "LogExtension");
        }

        public async Task LogMessageAsync(string message)
        {
            try
            {
                if (!_showDebugInfo)
                    return;

                message = string.Format("LogMessageFormat", DateTime.Now.ToString("LogMessageFormatEx"), Environment.NewLine, message);

                try
                {
                    // The size cap is 10485760 = 10 × 1024 × 1024 bytes, so a file above 10 MiB is
                    // deleted and the log starts over. If this check fails, the error is ignored
                    // and the append still runs.
                    if (_fileProvider.FileExists(_logFilePath) && _fileProvider.FileLength(_logFilePath) > 10485760L)
                        _fileProvider.DeleteFile(_logFilePath);
                }
                catch { }

                // FileMode.Append creates the file when it is missing, and FileShare.Read lets
                // other readers open it during the write.
                using (FileStream fs = new FileStream(_logFilePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        await sw.WriteLineAsync(message);
                    }
                }
            }
            catch 
            { 
                // Ignore logging errors to prevent cascade failures
            }
        }

        public void ClearLogFile()
        {
            try
            {
                if (_fileProvider.FileExists(_logFilePath))
                {
                    _fileProvider.DeleteFile(_logFilePath);
                }
            }
            catch
            {
                // Ignore errors when clearing log file
            }
        }

        public string GetLogFilePath()
        {
            return _logFilePath;
        }

        public async Task<byte[]> ReadAllBytesAsync()
        {
            // Returns null both when the file is absent and when reading fails, so callers cannot
            // tell the two cases apart.
            if (!_fileProvider.FileExists(_logFilePath))
                return null;

            try
            {
                return await _fileProvider.ReadAllBytesAsync(_logFilePath);
            }
            catch
            {
                return null;
            }
        }
    }
}
