using System;

namespace MelteNex.XF.Models
{
    /// <summary>
    /// Class VMwareModel.
    /// </summary>
    public class VMwareModel
    {
        /// <summary>
        /// Gets or sets the VM ware name.
        /// </summary>
        /// <value>The VM ware name.</value>
        public virtual string Name { get; set; }
        /// <summary>
        /// Gets or sets the state of the overall status.
        /// </summary>
        /// <value>The state of the overall status.</value>
        public virtual string OverallStatus { get; set; }
        /// <summary>
        /// Gets or sets the state of the guest.
        /// </summary>
        /// <value>The state of the guest.</value>
        public virtual string GuestState { get; set; }
        /// <summary>
        /// Gets or sets the full name of the guest.
        /// </summary>
        /// <value>The full name of the guest.</value>
        public virtual string GuestFullName { get; set; }
        /// <summary>
        /// Gets or sets the guest IP address.
        /// </summary>
        /// <value>The guest IP address.</value>
        public virtual string GuestIpAddress { get; set; }
        /// <summary>
        /// Gets or sets the mo reference.
        /// </summary>
        /// <value>The mo reference.</value>
        public virtual string MoRef { get; set; }
        /// <summary>
        /// Gets or sets the change version.
        /// </summary>
        /// <value>The change version.</value>
        public virtual string ChangeVersion { get; set; }
        /// <summary>
        /// Gets or sets the UUID.
        /// </summary>
        /// <value>The UUID.</value>
        public virtual string UUID { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public virtual string Version { get; set; }
        /// <summary>
        /// Gets or sets the uptime.
        /// </summary>
        /// <value>The uptime.</value>
        public virtual string Uptime { get; set; }
        /// <summary>
        /// Gets or sets the tools version.
        /// </summary>
        /// <value>The tools version.</value>
        public virtual string ToolsVersion { get; set; }
        /// <summary>
        /// Gets or sets the maximum memory usage.
        /// </summary>
        /// <value>The maximum memory usage.</value>
        public virtual int? MaxMemoryUsage { get; set; }
        /// <summary>
        /// Gets or sets the maximum CPU usage.
        /// </summary>
        /// <value>The maximum CPU usage.</value>
        public virtual int? MaxCpuUsage { get; set; }
        /// <summary>
        /// Gets or sets the state of the power.
        /// </summary>
        /// <value>The state of the power.</value>
        public virtual string PowerState { get; set; }
        /// <summary>
        /// Gets or sets the guest memory usage.
        /// </summary>
        /// <value>The guest memory usage.</value>
        public virtual long? GuestMemoryUsage { get; set; }
        /// <summary>
        /// Gets or sets the host memory usage.
        /// </summary>
        /// <value>The host memory usage.</value>
        public virtual long? HostMemoryUsage { get; set; }
        /// <summary>
        /// Gets or sets the overall CPU usage.
        /// </summary>
        /// <value>The overall CPU usage.</value>
        public virtual long? OverallCpuUsage { get; set; }
        /// <summary>
        /// Gets or sets the private memory.
        /// </summary>
        /// <value>The private memory.</value>
        public virtual long? PrivateMemory { get; set; }
        /// <summary>
        /// Gets or sets the guest memory percent.
        /// </summary>
        /// <value>The guest memory percent.</value>
        public virtual int? GuestMemoryPercent { get; set; }
        /// <summary>
        /// Gets or sets the provisioned space.
        /// </summary>
        /// <value>The provisioned space.</value>
        public virtual long? ProvisionedSpace { get; set; }
        /// <summary>
        /// Gets or sets the used space.
        /// </summary>
        /// <value>The used space.</value>
        public virtual long? UsedSpace { get; set; }
        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>The notes.</value>
        public virtual string Notes { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [VNC enabled].
        /// </summary>
        /// <value><c>true</c> if [VNC enabled]; otherwise, <c>false</c>.</value>
        public virtual bool? VncEnabled { get; set; }
        /// <summary>
        /// Gets or sets the VNC port.
        /// </summary>
        /// <value>The VNC port.</value>
        public virtual int? VncPort { get; set; }
        /// <summary>
        /// Gets or sets the VNC password.
        /// </summary>
        /// <value>The VNC password.</value>
        public virtual string VncPassword { get; set; }
        /// <summary>
        /// Gets or sets the name of the computer.
        /// </summary>
        /// <value>The name of the computer.</value>
        public virtual string ComputerName { get; set; }
    }
}
