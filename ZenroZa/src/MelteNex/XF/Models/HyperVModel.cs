/*
 * Holds a flat set of settable properties describing one machine's reported name, state, health,
 * uptime and identifiers; the nullable fields can stay unset when no value was reported.
 */
using System;

namespace MelteNex.XF.Models
{
    public class HyperVModel
    {
        /// <summary>
        /// Every property is virtual, so a subclass can override how any single value is read or
        /// stored.
        /// </summary>
        public virtual string Name { get; set; }
        public virtual string State { get; set; }
        public virtual int? StateValue { get; set; }
        public virtual string Health { get; set; }
        public virtual string OperationalStatus { get; set; }
        public virtual string Uptime { get; set; }
        public virtual DateTime? LastStateChange { get; set; }
        public virtual DateTime? LastConfigChange { get; set; }
        public virtual DateTime? InstallDate { get; set; }
        public virtual int? ProcessID { get; set; }
        public virtual string VMID { get; set; }
        public virtual string ComputerName { get; set; }
    }
}
