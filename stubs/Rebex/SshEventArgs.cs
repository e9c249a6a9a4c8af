// Stand-in for the paid Rebex library: the SSH event arguments the app reads, filled from SSH.NET's events.
using System;
using System.Collections.Generic;

namespace Rebex.Net
{
    public class SshMessageEventArgs : EventArgs
    {
        internal SshMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class SshFingerprintEventArgs : EventArgs
    {
        internal SshFingerprintEventArgs(SshPublicKey serverKey)
        {
            ServerKey = serverKey;
        }

        public SshPublicKey ServerKey { get; }
        public bool Accept { get; set; }
    }

    public class SshAuthenticationRequestItem
    {
        internal SshAuthenticationRequestItem(bool isSecret, string prompt)
        {
            IsSecret = isSecret;
            Prompt = prompt;
        }

        public bool IsSecret { get; }
        public string Prompt { get; }
        public string Response { get; set; }
    }

    public class SshAuthenticationRequestEventArgs : EventArgs
    {
        internal SshAuthenticationRequestEventArgs(string name, string instructions, IList<SshAuthenticationRequestItem> items)
        {
            Name = name;
            Instructions = instructions;
            Items = items;
        }

        public string Name { get; }
        public string Instructions { get; }
        public IList<SshAuthenticationRequestItem> Items { get; }
        public bool Cancel { get; set; }
        internal bool IsIgnored { get; private set; }

        public void Ignore()
        {
            IsIgnored = true;
        }
    }
}
