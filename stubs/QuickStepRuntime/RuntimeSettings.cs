/*
 * Runtime stand-in, logging, results and settings: prints the block's log lines and results,
 * answers path loss, paths, test procedure name and global log level from this runtime's own
 * settings, and stores the settings the block sets (SCPI debug level, force command, firmware
 * version) to return them on the next get. Each reply has the shape RuntimeWrapperComChannel
 * decodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using VelreFen.QuickStep.Abstraction.Enumerations;
using VelreFen.QuickStep.Common.Runtime;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public partial class Runtime
    {
        /// <summary>
        /// Name of the test procedure this runtime runs.
        /// </summary>
        public string TestProcedureName { get; set; } = "Demo procedure";
        public eLogLevel GlobalLogLevel { get; set; } = eLogLevel.LOG_LEVEL_INFO;
        /// <summary>
        /// Folders answered to GetPath, by kind.
        /// </summary>
        public Dictionary<eQuickStepPath, string> Paths { get; } = new Dictionary<eQuickStepPath, string>
        {
            [eQuickStepPath.BIN_Folder] = AppContext.BaseDirectory
        };
        /// <summary>
        /// Path loss in dB answered to SyncGetPathLoss, by path id.
        /// </summary>
        public Dictionary<string, double> PathLosses { get; } = new Dictionary<string, double>();
        public int ScpiDebugLevel { get; set; }
        public bool ForceCommand { get; set; }
        public string FirmwareVersion { get; set; } = "";

        partial void RegisterSettings()
        {
            #region Logging

            Handlers[RuntimeFunctionType.SendLogExecution] = request => Log("LogExecution", request, false, false);
            Handlers[RuntimeFunctionType.SendLogConsole] = request => Log("LogConsole", request, true, false);
            Handlers[RuntimeFunctionType.SendLogConsoleColored] = request => Log("LogConsole", request, true, true);
            Handlers[RuntimeFunctionType.SendSyncLogConsole] = request => Log("SyncLogConsole", request, true, false);
            Handlers[RuntimeFunctionType.SendSyncLogConsoleWithColor] = request => Log("SyncLogConsole", request, true, true);

            #endregion

            #region Results

            Handlers[RuntimeFunctionType.SendSyncLogResultString] = request => Result("SyncLogResult", request, r => r.String());
            Handlers[RuntimeFunctionType.SendAsyncLogResultString] = request => Result("AsyncLogResult", request, r => r.String());
            Handlers[RuntimeFunctionType.SendSyncLogResultDouble] = request => Result("SyncLogResult", request, FormatDouble);
            Handlers[RuntimeFunctionType.SendAsyncLogResultDouble] = request => Result("AsyncLogResult", request, FormatDouble);
            Handlers[RuntimeFunctionType.SendSyncLogResultInt] = request => Result("SyncLogResult", request, r => r.Int().ToString(CultureInfo.InvariantCulture));
            Handlers[RuntimeFunctionType.SendAsyncLogResultInt] = request => Result("AsyncLogResult", request, r => r.Int().ToString(CultureInfo.InvariantCulture));
            Handlers[RuntimeFunctionType.SendSyncLogResultByte] = request => Result("SyncLogResult", request, r => r.Byte().ToString(CultureInfo.InvariantCulture));
            Handlers[RuntimeFunctionType.SendAsyncLogResultByte] = request => Result("AsyncLogResult", request, r => r.Byte().ToString(CultureInfo.InvariantCulture));
            Handlers[RuntimeFunctionType.SyncGetPathLoss] = PathLoss;

            #endregion

            #region Settings

            Handlers[RuntimeFunctionType.GetBlockTypeName] = request =>
            {
                string blockId = request.String();
                Print("GetBlockTypeName " + blockId + " = " + BlockType);
                return new Packer().Text(BlockType).ToArray();
            };
            Handlers[RuntimeFunctionType.GetTestProcedure] = request =>
            {
                Print("GetTestProcedure = " + TestProcedureName);
                return new Packer().Text(TestProcedureName).ToArray();
            };
            Handlers[RuntimeFunctionType.GetGlobalScpiDebugLevel] = request =>
            {
                Print("GetGlobalScpiDebugLevel " + request.String() + " = " + ScpiDebugLevel);
                return new Packer().Int(ScpiDebugLevel).ToArray();
            };
            Handlers[RuntimeFunctionType.SetGlobalScpiDebugLevel] = request =>
            {
                string blockId = request.String();
                ScpiDebugLevel = request.Int();
                Print("SetGlobalScpiDebugLevel " + blockId + " " + ScpiDebugLevel);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.GetGlobalLogLevel] = request =>
            {
                Print("GetGlobalLogLevel " + request.String() + " = " + GlobalLogLevel);
                return new Packer().Int((int)GlobalLogLevel).ToArray();
            };
            Handlers[RuntimeFunctionType.SetBlockLogLevel] = request =>
            {
                string blockId = request.String();
                Print("SetBlockLogLevel " + blockId + " " + (eLogLevel)request.Int());
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.GetForceCommand] = request =>
            {
                Print("GetForceCommand " + request.String() + " = " + ForceCommand);
                return new Packer().Bool(ForceCommand).ToArray();
            };
            Handlers[RuntimeFunctionType.SetForceCommand] = request =>
            {
                string blockId = request.String();
                ForceCommand = request.Bool();
                Print("SetForceCommand " + blockId + " " + ForceCommand);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.GetFirmwareVersion] = request =>
            {
                Print("GetFirmwareVersion " + request.String() + " = " + FirmwareVersion);
                return new Packer().Text(FirmwareVersion).ToArray();
            };
            Handlers[RuntimeFunctionType.SetFirmwareVersion] = request =>
            {
                string blockId = request.String();
                FirmwareVersion = request.String();
                Print("SetFirmwareVersion " + blockId + " " + FirmwareVersion);
                return new byte[0];
            };
            Handlers[RuntimeFunctionType.GetPath] = request =>
            {
                var kind = (eQuickStepPath)request.Int();
                if (!Paths.TryGetValue(kind, out string path))
                {
                    throw new Exception("No path of kind " + kind);
                }
                Print("GetPath " + kind + " = " + path);
                // The wrapper drops the last byte of the answer: the terminator.
                return new Packer().String(path).ToArray();
            };

            #endregion
        }

        /// <summary>
        /// Prints a log request: block id, then the level and colour where the form has them, then
        /// the text.
        /// </summary>
        private byte[] Log(string name, Request request, bool level, bool colour)
        {
            string line = name + " " + request.String();
            line += level ? " " + (eLogLevel)request.Int() : "";
            line += colour ? " " + (eLogColor)request.Int() : "";
            Print(line + ": " + request.String());
            return new byte[0];
        }

        /// <summary>
        /// Prints a result request: block id, file type, block function name, column, unit, then
        /// the value the form carries.
        /// </summary>
        private byte[] Result(string name, Request request, Func<Request, string> value)
        {
            string blockId = request.String();
            var type = (eResultFileType)request.Int();
            string function = request.String();
            string column = request.String();
            string unit = request.String();
            Print(name + " " + blockId + " " + type + " " + function + "/" + column + " = " + value(request) + " " + unit);
            return new byte[0];
        }

        /// <summary>
        /// Reads the decimal places and the double of a numeric result and formats the value with
        /// them.
        /// </summary>
        private static string FormatDouble(Request request)
        {
            int decimals = request.Int();
            return request.Double().ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        private byte[] PathLoss(Request request)
        {
            string blockId = request.String();
            string pathId = request.String();
            double frequency = request.Double();
            double level = request.Double();
            if (!PathLosses.TryGetValue(pathId, out double loss))
            {
                throw new Exception("No path loss for path '" + pathId + "'");
            }
            Print("SyncGetPathLoss " + blockId + " " + pathId + " at " + frequency.ToString(CultureInfo.InvariantCulture) + " Hz, " + level.ToString(CultureInfo.InvariantCulture) + " dBm = " + loss.ToString(CultureInfo.InvariantCulture) + " dB");
            return new Packer().Double(loss).ToArray();
        }
    }
}
