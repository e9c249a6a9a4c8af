/*
 * Carries a worker account's user name and password through XML serialization.
 */
using System.Xml.Serialization;

namespace CytaTro.Server.DraroTec
{
    [XmlType("WorkerAccountSettings")]
    public class WorkerAccountSettings
    {
        [XmlElement("UserName")]
        public string Username { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Both start empty rather than null.
        /// </summary>
        public WorkerAccountSettings()
        {
            Username = "";
            Password = "";
        }
    }
}
