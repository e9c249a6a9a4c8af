using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TaltaBex
{
    public class RoyalStore
    {
        static readonly Dictionary<string, Type> ObjectTypes = new Dictionary<string, Type>
        {
            { "RoyalFolderObjectType", typeof(RoyalFolder) },
            { "RoyalDynamicFolderObjectType", typeof(RoyalDynamicFolder) },
            { "RoyalCredentialObjectType", typeof(RoyalCredential) },
            { "RoyalDynamicCredentialObjectType", typeof(RoyalDynamicCredential) },
            { "RoyalToDoObjectType", typeof(RoyalToDo) },
            { "RoyalInformationObjectType", typeof(RoyalInformation) },
            { "RoyalCommandTaskObjectType", typeof(RoyalCommandTask) },
            { "RoyalKeyboardShortcutTaskObjectType", typeof(RoyalKeySequenceTask) },
            { "RoyalSecureGatewayObjectType", typeof(RoyalSecureGateway) },
            { "DraroTecObjectType", typeof(RoyalManagementEndpoint) },
            { "RoyalRemoteDesktopGatewayObjectType", typeof(RoyalRDSGateway) },
            { "RoyalRemoteDesktopConnectionObjectType", typeof(RoyalRDSConnection) },
            { "RoyalSSHTerminalConnectionObjectType", typeof(RoyalSSHConnection) },
            { "RoyalWebConnectionObjectType", typeof(RoyalWebConnection) },
            { "RoyalVNCConnectionObjectType", typeof(RoyalVNCConnection) },
            { "RoyalFileTransferConnectionObjectType", typeof(RoyalFileTransferConnection) },
            { "RoyalTeamViewerConnectionObjectType", typeof(RoyalTeamViewerConnection) },
            { "RoyalExternalApplicationConnectionObjectType", typeof(RoyalAppConnection) },
            { "RoyalPerformanceMonitorConnectionObjectType", typeof(RoyalPerformanceConnection) },
            { "RoyalVMwareConnectionObjectType", typeof(RoyalVMwareConnection) },
            { "RoyalHyperVConnectionObjectType", typeof(RoyalHyperVConnection) },
            { "RoyalWindowsEventLogConnectionObjectType", typeof(RoyalWindowsEventsConnection) },
            { "RoyalWindowsServiceConnectionObjectType", typeof(RoyalWindowsServicesConnection) },
            { "RoyalWindowsProcessConnectionObjectType", typeof(RoyalWindowsProcessesConnection) },
            { "RoyalWindowsSessionConnectionObjectType", typeof(RoyalTerminalServicesConnection) },
            { "RoyalPowerShellConnectionObjectType", typeof(RoyalPowerShellConnection) },
        };

        public RoyalStore()
        {
            ApplicationDocument = new DallaRex(this);
            AdHocFolder = new RoyalFolder();
            ApplicationDocument.Add(AdHocFolder, Guid.Empty, false, true);
            DallaRexs.Add(ApplicationDocument);
        }

        public List<DallaRex> DallaRexs { get; } = new List<DallaRex>();

        public DallaRex ApplicationDocument { get; }

        public RoyalFolder AdHocFolder { get; }

        public string CurrentUserName => Environment.UserName;

        IEnumerable<RoyalBase> AllObjects => DallaRexs.SelectMany(d => d.GetChildren(true).Prepend(d));

        public RoyalBase GetObjectByID(Guid id, ObjectScopes scope = ObjectScopes.All)
        {
            return AllObjects.FirstOrDefault(o => o.ID == id);
        }

        public RoyalBase GetObjectByName(string name, ObjectScopes scope = ObjectScopes.All)
        {
            return AllObjects.FirstOrDefault(o => o.Name == name);
        }

        public List<RoyalBase> GetObjectsByName(string name)
        {
            return AllObjects.Where(o => o.Name == name).ToList();
        }

        public IList<T> GetObjectList<T>() where T : RoyalBase
        {
            return AllObjects.OfType<T>().ToList();
        }

        public DallaRex CreateNewDocument(bool isNew, bool addToStore, bool addToParentFolder)
        {
            DallaRex document = new DallaRex(this) { SaveOption = isNew ? RoyalSaveOption.NewFile : RoyalSaveOption.ExistingFile };
            if (addToStore)
                DallaRexs.Add(document);
            return document;
        }

        public void CloseDocument(DallaRex document)
        {
            DallaRexs.Remove(document);
        }

        public RoyalBase CreateNewRoyalObjectByName(string name, bool applyDefaults)
        {
            Type type;
            if (string.IsNullOrEmpty(name) || (!ObjectTypes.TryGetValue(name, out type) && (type = Type.GetType(typeof(RoyalBase).Namespace + "." + name)) == null))
                return null;
            return typeof(RoyalBase).IsAssignableFrom(type) && type != typeof(DallaRex) ? (RoyalBase)Activator.CreateInstance(type) : null;
        }

        public RoyalBase GetAdHocConnection(RoyalConnection template, RoyalConnection source, string uri, RoyalFolder folder, bool useSourceName)
        {
            RoyalConnection connection = CreateNewRoyalObjectByName(template.ObjectType, true) as RoyalConnection;
            if (connection == null)
                return null;
            connection.CopyValuesFrom(template);
            connection.IsConnectionTemplate = false;
            folder.Add(connection, Guid.Empty, false, true);
            connection.URI = uri;
            bool nameTaken = source != null && folder.GetChildren().Any(c => c != connection && c.Name == source.Name);
            connection.Name = useSourceName && source != null && !nameTaken ? source.Name : (template.Name ?? uri);
            CredentialInfo credential = source?.GetEffectiveCredential();
            if (credential != null)
            {
                connection.CredentialFromParent = false;
                connection.CredentialMode = 2;
                connection.CredentialUsername = credential.Username;
                connection.CredentialPassword = credential.Password;
            }
            return connection;
        }

        public byte[] GetFileContentFromDocument(DallaRex document, object progressType, bool showProgress)
        {
            return !string.IsNullOrEmpty(document.FileName) && File.Exists(document.FileName) ? File.ReadAllBytes(document.FileName) : null;
        }
    }
}
