using System.Collections.Generic;

namespace TaltaBex
{
    public enum SecureContainerItemTypes
    {
        ConfigurationFile
    }

    public class SecureContainerItem
    {
        public SecureContainerItemTypes ItemType { get; set; }

        public byte[] ItemContent { get; set; }
    }

    public class SecureContainerConfiguration
    {
        public string Password { get; set; }

        public List<SecureContainerItem> ContainerItems { get; set; }
    }
}
