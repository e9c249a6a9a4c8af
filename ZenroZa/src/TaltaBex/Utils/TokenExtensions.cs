using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace TaltaBex.Utils
{
    public class TokenData
    {
        public TokenData(string name, string policyName)
        {
            Name = name;
            PolicyName = policyName;
        }

        public string Name { get; }

        public string PolicyName { get; }
    }

    public class TokenResolverEventArgs : EventArgs
    {
        public TokenResolverEventArgs(TokenData tokenData)
        {
            TokenData = tokenData;
        }

        public TokenData TokenData { get; }

        public bool Cancel { get; set; }
    }

    public class TokenResolverMessageEventArgs : EventArgs
    {
        public TokenResolverMessageEventArgs(string resolverMessage, RoyalBase contextObject)
        {
            ResolverMessage = resolverMessage;
            ContextObject = contextObject;
        }

        public string ResolverMessage { get; }

        public RoyalBase ContextObject { get; }
    }

    public static class TokenExtensions
    {
        const string CustomPropertyPrefix = "CustomProperty.";
        static readonly Regex TokenPattern = new Regex(@"\$([A-Za-z][A-Za-z0-9_.]*)\$");

        public static string ResolveTokens(this string text, RoyalBase context, CredentialInfo contextCredential = null, RoyalBase target = null, CredentialInfo targetCredential = null,
            RoyalDynamicCredential dynamicCredential = null, RoyalBase dataSource = null, Action<object, TokenResolverMessageEventArgs> resolverAction = null,
            Action<object, TokenResolverEventArgs> tokenResolving = null, object sender = null)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            CredentialInfo credential = contextCredential ?? targetCredential ?? context?.GetEffectiveCredential();
            RoyalBase[] sources = new[] { context, dataSource, target, dynamicCredential }.Where(s => s != null).ToArray();
            return TokenPattern.Replace(text, match =>
            {
                string name = match.Groups[1].Value;
                bool isSecret = name == "EffectivePassword" || sources.Any(s => s.RegisteredProperties.TryGetValue(name, out RoyalPropertyBase p) && p.IsPasswordProperty);
                TokenResolverEventArgs args = new TokenResolverEventArgs(new TokenData(name, isSecret ? RoyalWebConnection.LockdownHidePasswordsPolicyName : string.Empty));
                tokenResolving?.Invoke(sender, args);
                string value = args.Cancel ? null : ResolveToken(name, credential, sources);
                resolverAction?.Invoke(sender, new TokenResolverMessageEventArgs(match.Value, context));
                return value ?? match.Value;
            });
        }

        static string ResolveToken(string name, CredentialInfo credential, RoyalBase[] sources)
        {
            if (name == "EffectiveUsername")
                return credential?.Username;
            if (name == "EffectivePassword")
                return credential?.Password;
            foreach (RoyalBase source in sources)
            {
                if (name.StartsWith(CustomPropertyPrefix))
                {
                    string value = source.CustomPropertiesList.FirstOrDefault(p => p.ReplacementTokenString == name.Substring(CustomPropertyPrefix.Length))?.DecodedValue?.ToString();
                    if (value != null)
                        return value;
                }
                else if (source.RegisteredProperties.ContainsKey(name))
                    return source.GetPropertyValueByName(name) ?? string.Empty;
            }
            return null;
        }
    }
}
