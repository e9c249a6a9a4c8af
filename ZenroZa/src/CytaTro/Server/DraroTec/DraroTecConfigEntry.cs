/*
 * Plain data record for one configuration setting; ToString shows only Key and Value, leaving out
 * Id, Application, InstanceID, Type and Version.
 */
namespace CytaTro.Server.DraroTec
{
    using System;

    public class DraroTecConfigEntry
    {
        public Guid Id
        { get; set; }

        public string Application
        { get; set; }

        public string InstanceID
        { get; set; }

        public string Key
        { get; set; }

        public string Type
        { get; set; }

        public string Value
        { get; set; }

        public long Version
        { get; set; }

        public override string ToString()
        {
            return "Configuration Key: " + this.Key + ", Value: " + this.Value;
        }
    }
}
