/*
 * Runs the connection's PowerShell script on the server and turns the reply into a single result.
 * ExecutePowerShell sends the script, the parameter configuration and display settings as string
 * parameters. Each parameter value has its tokens resolved before being serialized and re-escaped.
 * When the reply arrives, ParseTableResult first looks for base64-encoded text rows, decoded by
 * ExtractTextOutput. It falls back to the response table only when no text was produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MelteNex.XF.Models;
using CytaTro.Server.DraroTec;
using CytaTro.Utils;
using TaltaBex;
using TaltaBex.Utils;

namespace MelteNex.XF.Services.Management
{
    public class PowerShellService : DraroTecServiceBase<PowerShellModel>
    {

        private static readonly string ServerRequest = "Tsd.PowerShell:Execute";
        private static readonly string Request = "ExecutePowerShell";

        private readonly RoyalPowerShellConnection _connection;

        public PowerShellService(RoyalPowerShellConnection model) : base(model, ServerRequest)
        {
            _connection = model;
        }

        /// <summary>
        /// The list always holds exactly one item. It carries either Text or Table, never both, and
        /// Text wins whenever it is non-empty.
        /// </summary>
        protected override IList<PowerShellModel> ParseTableResult(DraroTecEventArgs e, CancellationToken cancellationToken)
        {
            var Result = new List<PowerShellModel>();
            var item = new PowerShellModel();
            var text = GetPowershellTextOutput(GetResponse(e));
            if (string.IsNullOrEmpty(text)) // text takes precedence
            {
                var dataTable = GetTable(e);
                item.Table = dataTable;
            }
            else
            {
                item.Text = text;
            }
            Result.Add(item);
            return Result;
        }

        public override void IssueQueryCommand()
        {
            ExecutePowerShell();
        }

        public void ExecutePowerShell()
        {
            var width = _connection.CustomBufferWidth;
            var mode = _connection.BufferWidthMode;
            // A BufferWidthMode of 0 sends a fixed width of 80 and ignores CustomBufferWidth. Any
            // other mode sends the custom width.
            var bufferWidth = mode == 0 ? 80 : width;
            var paramConfig = ParseParamConfig(RoyalPowerShellConnection.GetParamConfigString(PreprocessParamConfig(_connection)));
            var parameters = new SerializableDictionary<string, string>
            {
                [RoyalPowerShellConnection.ScriptField] = _connection.Script,
                [RoyalPowerShellConnection.ParamConfigField] = paramConfig,
                [RoyalPowerShellConnection.ExtensionName] = "PowerShell",
                [RoyalPowerShellConnection.BackgroundColorField] = _connection.BackgroundColor.ToString(),
                [RoyalPowerShellConnection.TextColorField] = _connection.TextColor.ToString(),
                [RoyalPowerShellConnection.HistoryMaxLengthField] = _connection.HistoryMaxLength.ToString(),
                [RoyalPowerShellConnection.BufferWidthField] = bufferWidth.ToString(),
                [RoyalPowerShellConnection.DefaultOutputField] = _connection.DefaultOutput.ToString()
            };
            Execute(Request, parameters, _connection.GetTempPropertyValue(RoyalPowerShellConnection.GuidField, 0));
        }

        /// <summary>
        /// Builds a copy of the parameter config in which only Value has its tokens resolved.
        /// ParameterName and TestValue are copied unchanged.
        /// </summary>
        private RoyalPowerShellConnection.ParamConfig PreprocessParamConfig(RoyalPowerShellConnection connection)
        {
            var result = new RoyalPowerShellConnection.ParamConfig();
            foreach (var item in connection.GetParamterConfig().ParamConfigItems)
                result.ParamConfigItems.Add(new RoyalPowerShellConnection.ParamConfigItem
                {
                    ParameterName = item.ParameterName,
                    Value = ResolveTokens(item.Value, connection, null, null),
                    TestValue = item.TestValue
                });
            return result;
        }

        private string ResolveTokens(string text, RoyalBase connection, CredentialInfo connectionCredential = null, RoyalBase target = null, CredentialInfo targetCredential = null)
        {
            return text.ResolveTokens(connection, connectionCredential, target, targetCredential,
                resolverAction: (s, e) =>
                {
                    AppLog.Log(
                        "Resolving tokens",
                        e.ResolverMessage,
                        nameof(PowerShellService),
                        RoyalLogEntry.Severities.Information,
                        e.ContextObject,
                        null);
                }
                );
        }
        /// <summary>
        /// Splits on the escaped quote \', and in each part turns LF into CRLF, ' into ", and
        /// literal \n and \r into real characters. It then rejoins the parts with '. For example,
        /// a\'b'c becomes a'b"c. Because LF is converted before \n is unescaped, an escaped \n ends
        /// up as a bare LF, not CRLF.
        /// </summary>
        private string ParseParamConfig(string inputFieldText)
        {
            return string.Join("'", inputFieldText.Split(new[] { "\\'" }, StringSplitOptions.None)
                .Select(part => part.Replace("\n", "\r\n").Replace("'", "\"").Replace("\\n", "\n").Replace("\\r", "\r")));
        }

        public string GetPowershellTextOutput(DraroTecResponse response)
        {
            var dt = response.GetTable(RoyalPowerShellConnection.ExtensionName, ResponseTable.TableNames.Table);
            return PowerShellService.ExtractTextOutput(dt, "Text");
        }

        internal static string ExtractTextOutput(RUDataTable dt, string nonce)
        {
            if (dt == null)
                return string.Empty;

            var text = string.Empty;
            // Keeps only rows whose first column equals nonce. Null cells are compared as empty
            // strings.
            var rows = dt.Rows.Cast<RUDataRow>().Where(row =>
            {
                var n = row[0]?.ToString() ?? "";
                return n == nonce;
            }).ToList();

            // True when exactly one row matched. Only with several rows is each chunk labeled with
            // its directory.
            var count = rows.Count() == 1;

            foreach (var row in rows)
            {
                var paths = row[1]?.ToString() ?? "";
                if (paths != string.Empty)
                {
                    if (!count)
                        text += string.Format("{0}: {1}", "Directory", GetDirectoryString(row));
                    var textPaths = paths?.ToString() ?? "";

                    // Column 1 must be valid base64. Otherwise FromBase64String throws a
                    // FormatException, which this method does not catch.
                    var bytes = Convert.FromBase64String(textPaths + string.Empty);

                    text += System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length) + Environment.NewLine;
                }
            }

            return text;
        }
        /// <summary>
        /// Returns the third column as a string, or an empty string if it is null or if reading it
        /// throws.
        /// </summary>
        static private string GetDirectoryString(RUDataRow row)
        {
            try
            {
                var dir = row[2];
                var directoryResult = dir?.ToString() ?? "";

                return directoryResult;
            }
            catch (Exception e)
            {
                return "";
            }
        }
    }
}
