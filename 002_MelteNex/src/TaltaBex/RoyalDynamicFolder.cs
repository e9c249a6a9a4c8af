namespace TaltaBex
{
    public class RoyalDynamicFolder : RoyalFolder
    {
        public bool IsLoading { get; set; }

        public string ScriptInterpreter { get => Get(string.Empty); set => Set(value); }

        public string ScriptContent { get => Get<string>(); set => Set(value); }

        public string DynamicCredentialScriptInterpreter { get => Get(string.Empty); set => Set(value); }

        public string DynamicCredentialScriptContent { get => Get<string>(); set => Set(value); }

        public void ClearDynamicFolder()
        {
            Clear();
        }
    }
}
