using System.Collections.Generic;
using Newtonsoft.Json;

namespace TaltaBex
{
    public class RoyalPowerShellConnection : RoyalManagementConnection
    {
        public const string ScriptField = nameof(Script);
        public const string ParamConfigField = nameof(ParamConfiguration);
        public const string ExtensionName = nameof(ExtensionName);
        public const string BackgroundColorField = nameof(BackgroundColor);
        public const string TextColorField = nameof(TextColor);
        public const string HistoryMaxLengthField = nameof(HistoryMaxLength);
        public const string BufferWidthField = nameof(CustomBufferWidth);
        public const string DefaultOutputField = nameof(DefaultOutput);
        public const string GuidField = nameof(GuidField);

        static readonly string[] ConsoleColors = { "#000000", "#000080", "#008000", "#008080", "#800000", "#800080", "#808000", "#C0C0C0", "#808080", "#0000FF", "#00FF00", "#00FFFF", "#FF0000", "#FF00FF", "#FFFF00", "#FFFFFF" };

        public class ParamConfigItem
        {
            public string ParameterName { get; set; }

            public string Value { get; set; }

            public string TestValue { get; set; }
        }

        public class ParamConfig
        {
            public List<ParamConfigItem> ParamConfigItems { get; set; } = new List<ParamConfigItem>();
        }

        public string Script { get => Get<string>(); set => Set(value); }

        public string ParamConfiguration { get => Get<string>(); set => Set(value); }

        public int DefaultOutput { get => Get<int>(); set => Set(value); }

        public int BackgroundColor { get => Get(0); set => Set(value); }

        public int TextColor { get => Get(7); set => Set(value); }

        public int HistoryMaxLength { get => Get(100); set => Set(value); }

        public int CustomBufferWidth { get => Get(80); set => Set(value); }

        public int BufferWidthMode { get => Get<int>(); set => Set(value); }

        public string GetCustomColor(int index)
        {
            return GetPropertyValue("CustomColor" + index, ConsoleColors[index]);
        }

        public ParamConfig GetParamterConfig()
        {
            return string.IsNullOrEmpty(ParamConfiguration) ? new ParamConfig() : JsonConvert.DeserializeObject<ParamConfig>(ParamConfiguration);
        }

        public static string GetParamConfigString(ParamConfig config)
        {
            return JsonConvert.SerializeObject(config);
        }
    }
}
