/*
 * Shows the properties of one document object and starts a connection to it. The constructor
 * builds the title and property groups through PropertyDataService. The category argument picks
 * the overview, all categories or one category, and tapping an item opens a new instance for the
 * tapped category. The connect command is gated by CanConnect and runs Connect on a background
 * task. Connect dispatches by object type to the external launcher, a management view model or a
 * web connection view model, while a credential becomes an ad hoc web connection that is fed back
 * into Connect. TryParseParams reads NavigationKey back into an ID and a category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Security;
using Xamarin.Forms;
using TaltaBex;
using MelteNex.XF.Models;
using MelteNex.XF.Services;
using MelteNex.XF.Resources;
using MelteNex.XF.ViewModels.Store;
using MelteNex.XF.Helpers;
using MelteNex.XF.Utils;
using MelteNex.XF.Interfaces;
using System.Windows.Input;
using MelteNex.XF.ViewModels.Management;
using XLabs.Ioc;
using MelteNex.XF.Views;
using Microsoft.AppCenter.Analytics;

namespace MelteNex.XF.ViewModels
{
    public class PropertiesViewModel : ViewModel, Interfaces.INavigatable
    {
        public RoyalBase Model { get { return model; } }
        public string Category { get { return category; } }
        public virtual string Title { get { return title; } protected set { title = value; } }
        public virtual List<List<PropertyDataItem>> Properties { get { return properties; } protected set { properties = value; } }
        public virtual ICommand ItemTapped { get { return itemTapped; } private set { itemTapped = value; } }
        public virtual ICommand StartCommand { get { return startCommand; } private set { startCommand = value; } }
        public List<RoyalConnection> Templates { get; private set; }
        public ICommand TemplateSelectedCommand { get; private set; }
        /// <summary>
        /// The key is "Data_", the ID's string form and an optional "_" plus category, which is the
        /// layout TryParseParams reads back, e.g. an ID with category "Network" gives
        /// "Data_&lt;36-char id&gt;_Network".
        /// </summary>
        public string NavigationKey { get { return "Data_" + Model.ID.ToString() + (Category != null ? "_" + Category : ""); } }

        readonly RoyalBase model;
        readonly string category;
        string title;
        List<List<PropertyDataItem>> properties;
        ICommand itemTapped;
        ICommand startCommand;

        /// <summary>
        /// nameof yields class names, so these entries match only when ObjectType equals the class
        /// name. Connect sends these types to the external launcher.
        /// </summary>
        readonly string[] launched = new string[] { nameof(RoyalRDSConnection), nameof(RoyalVNCConnection), nameof(RoyalSSHConnection) };
        /// <summary>
        /// This array and managementOnly are read only by CanConnect, while Connect picks the
        /// management view model by runtime type instead.
        /// </summary>
        readonly string[] windows = new string[] { Constants.kRoyalObjectTypeWindowsServices, Constants.kRoyalObjectTypeWindowsEvents, Constants.kRoyalObjectTypeWindowsProcesses };
        readonly string[] managementOnly = new string[] { Constants.kRoyalObjectTypeTerminalServices, Constants.kRoyalObjectTypeHyperV, Constants.kRoyalObjectTypeVMware, Constants.kRoyalObjectTypeVIServer, Constants.kRoyalObjectTypePowerShell };

        /// <summary>
        /// A null categoryName means the overview page, and the title then uses the "Information"
        /// text instead of "Properties".
        /// </summary>
        public PropertiesViewModel(RoyalBase model, string categoryName = null)
        {
            this.model = model;
            this.category = categoryName;

            Title = string.Format(Texts.GetString("InfoOf_"), model.Name, categoryName != null ? Texts.GetString("Properties") : Texts.GetString("Information"));

            LoadPropertiesInternal(categoryName);

            ItemTapped = new Command<object>(item => WorkOnItemTapped(item));
            StartCommand = new Command<ToolbarItem>(OnConnect, CanConnect);

            // Templates and TemplateSelectedCommand stay null for non-connection objects and for
            // connection templates themselves.
            RoyalConnection c = Model as RoyalConnection;
            if (c != null && !c.IsConnectionTemplate)
            {
                Templates = DocumentManager.ConnectionTemplates;
                TemplateSelectedCommand = new ProVersionCommand<RoyalConnection>(OnTemplateSelected);
            }
        }

        /// <summary>
        /// The category is compared with the localized "AllProperties" text, so that entry is found
        /// by its displayed name in the current language.
        /// </summary>
        void LoadPropertiesInternal(string categoryName)
        {
            PropertyDataService i = Resolver.Resolve<PropertyDataService>();
            if (categoryName == null)
                Properties = i.CreateOverview(Model);
            else if (categoryName == Texts.GetString("AllProperties"))
                Properties = i.CreateAllCategories(Model);
            else
                Properties = i.CreateCategoryDetails(Model, categoryName);
        }

        async void WorkOnItemTapped(object o)
        {
            // A tapped item that is not a string gives a null category, so the new page shows the
            // overview.
            string categoryName = o as string;
            await (new PropertiesViewModel(Model, categoryName)).Launch(true);
        }



        public bool CanConnect(ToolbarItem button)
        {
            RoyalBase m = Model;
            if (m == null)
                return false;

            // Listed types and web connections can connect unless they are templates. Otherwise
            // only a credential with a non-empty URL can connect.
            if (launched.Contains(Model.ObjectType) || windows.Contains(Model.ObjectType) || managementOnly.Contains(Model.ObjectType) || Model is RoyalWebConnection)
            {
                // The cast assumes every listed type and web connection is a RoyalConnection. A
                // template falls through to the credential check below.
                if (!((RoyalConnection)Model).IsConnectionTemplate)
                    return true;
            }

            // A credential needs a URL because Connect opens that URL as a web connection.
            if (!(Model is RoyalCredential) || string.IsNullOrEmpty(((RoyalCredential)Model).URL))
                return false;

            return true;
        }

        public void OnConnect(ToolbarItem button)
        {
            // The task is not awaited, so the command returns at once and Connect runs on the
            // thread pool.
            Task.Run(async () => await Connect(Model, button).ConfigureAwait(false));
        }

        /// <summary>
        /// Launches the given connection or credential with the matching view model or launcher.
        /// </summary>
        public async Task Connect(RoyalBase connection, ToolbarItem button)
        {
            RoyalBase c = connection;

            // The same dictionary goes to the launcher and to the final TrackEvent call.
            Dictionary<string, string> analyticProperties = new Dictionary<string, string>() { { "Type", c.ObjectType } };
            LogFile.Log($"Connecting '{analyticProperties["Type"]}': '{c.Name}'", null, "", RoyalLogEntry.Severities.Information, c);

            c.BeginTemporaryMode();
            // Types in this list go to the external launcher.
            if (launched.Contains(c.ObjectType))
            {
                // Every early return skips the TrackEvent call at the end, so failed checks are
                // not counted as connections.
                if (!await c.CheckRequirements())
                    return;

                ILauncher launcher = Resolver.Resolve<ILauncher>();
                // The launcher call is wrapped in a further Task.Run, so it runs on the thread
                // pool and not on the caller's context.
                await Task.Run(async () => await launcher.LaunchConnection((RoyalConnection)c, button, analyticProperties).ConfigureAwait(false));
            }
            else if (c is RoyalWindowsServicesConnection s)
            {
                // Without a management endpoint, CheckForManagement shows an alert and nothing is
                // launched.
                if (await CheckForManagement(s))
                    await (new WindowsServicesViewModel(s)).Launch(true);
            }
            else if (c is RoyalWindowsEventsConnection e)
            {
                if (await CheckForManagement(e))
                    await (new WindowsEventsViewModel(e)).Launch(true);
            }
            else if (c is RoyalWindowsProcessesConnection p)
            {
                if (await CheckForManagement(p))
                    await (new WindowsProcessesViewModel(p)).Launch(true);
            }
            else if (c is RoyalTerminalServicesConnection ts)
            {
                if (await CheckForManagement(ts))
                    await (new TerminalServicesViewModel(ts)).Launch(true);
            }
            else if (c is RoyalHyperVConnection h)
            {
                if (await CheckForManagement(h))
                    await (new HyperVConnectionViewModel(h)).Launch(true);
            }
            else if (c is RoyalVMwareConnection vm)
            {
                if (await CheckForManagement(vm))
                    await (new VMwareConnectionViewModel(vm)).Launch(true);
            }
            else if (c is RoyalPowerShellConnection ps)
            {
                // The checks run in order: management endpoint, then requirements, then hardware
                // keyboard. Only when all pass is a view opened.
                if (!await CheckForManagement(ps))
                    return;

                if (!await c.CheckRequirements())
                    return;

                if (Resolver.Resolve<IDevice>().HardwareKeyboardConnected)
                    await (ps.DefaultOutput == 0 ? new PowerShellConnectionGridViewModel(ps) : new PowerShellConnectionTextViewModel(ps)).Launch(true);
                else
                {
                    AlertDialogService.Show(null, Texts.GetString("KeyboardHardwareRequiredMessage_"), OkButtonText.Value);
                    return;
                }
            }
            else if (c is RoyalCredential cr)
            {
                if (!await cr.CheckRequirements())
                    return;

                if (Resolver.Resolve<IDevice>().HardwareKeyboardConnected)
                {
                    RoyalStore m = Resolver.Resolve<RoyalStore>();
                    // A fresh web connection object is used as the template for the ad hoc
                    // connection built from the credential's URL.
                    RoyalWebConnection d = (RoyalWebConnection)m.CreateNewRoyalObjectByName(Constants.kRoyalObjectTypeWebConnection, true);
                    RoyalWebConnection r = (RoyalWebConnection)m.GetAdHocConnection(d, null, cr.URL, m.AdHocFolder, false);
                    // A null ad hoc connection ends the call with no alert and no analytics event.
                    if (r == null)
                        return;

                    // The ad hoc connection takes the credential's name and autofill settings and
                    // refers to the credential by its ID.
                    r.Name = cr.Name;
                    r.CredentialMode = 3;
                    r.CredentialId = cr.ID;
                    r.AutoFillDelay = cr.AutoFillDelay;
                    r.AutoFillMapping = cr.AutoFillMapping;
                    r.RetryAutoFillUntilSuccess = cr.RetryAutoFillUntilSuccess;
                    await Connect(r, button);
                }
                else
                {
                    AlertDialogService.Show(null, Texts.GetString("KeyboardHardwareRequiredMessage_"), OkButtonText.Value);
                    return;
                }
            }
            else if (c is RoyalWebConnection rc)
            {
                // The mode is read through TemporaryGet. Any value above 0 requires a hardware
                // keyboard before the PIN dialog is shown.
                int sgmode = rc.TemporaryGet(() => rc.SecureGatewayUsageMode);
                if (sgmode > 0 && !Resolver.Resolve<IDevice>().HardwareKeyboardConnected)
                {
                    AlertDialogService.Show(null, Texts.GetString("KeyboardHardwareRequiredMessage_"), OkButtonText.Value);
                    return;
                }

                CredentialInfo i = await rc.ShowCredentialPinDialog();
                // A null result from the PIN dialog launches nothing, yet the analytics event
                // below is still sent.
                if (i != null)
                {
                    try
                    {
                        WebConnectionViewModel m = new WebConnectionViewModel(rc, i);
                        await m.Launch(true);
                        // Disconnect runs after Launch returns, so the web view model is torn down
                        // once its page is done.
                        m.Disconnect();
                    }
                    catch (OperationCanceledException)
                    {
                        // user aborted authentication - pass
                    }
                    catch (Exception ex)
                    {
                        // Exceptions other than cancellation are logged with the connect error
                        // text and are not rethrown, so tracking still follows.
                        LogFile.Log(Texts.SERROR_CONNECTING, null, null, RoyalLogEntry.Severities.Information, null, ex);
                    }
                }
            }

            AppCenterHelper.instance.TrackEvent("Connecting", analyticProperties);
        }

        /// <summary>
        /// Returns true at once when an endpoint exists. Otherwise it waits until the alert, which
        /// names the current runtime platform, is dismissed, and then returns false.
        /// </summary>
        async Task<bool> CheckForManagement(RoyalManagementConnection x)
        {
            if (x.HasManagementEndpoint)
                return true;

            await AlertDialogService.DisplayAlert(Texts.EnableManagementConnection, string.Format(Texts.EnableManagementConnectionPrompt, Device.RuntimePlatform), Texts.Cancel);
            return false;
        }

        /// <summary>
        /// Creates a new connection from the specified template and launches it.
        /// </summary>
        public async void OnTemplateSelected(RoyalConnection template)
        {
            // The current model is the source connection, and its URI is passed to the ad hoc
            // connection built from the chosen template.
            RoyalConnection c = Model as RoyalConnection;
            if (c != null)
            {
                RoyalStore m = XLabs.Ioc.Resolver.Resolve<RoyalStore>();
                RoyalBase t = m.GetAdHocConnection(template, c, c.URI, m.AdHocFolder, Utils.Constants.kNameTryUseSourceNameIfNoConflictExists);
                // The log entry is written before the null check, so it is also written when no
                // connection was created.
                LogFile.Log($"Creating new connection from connection template '{Model.Name}' of type '{template.ObjectType}' with name '{template.DisplayName}", null, "ZenroZa", RoyalLogEntry.Severities.Information, t);
                if (t == null)
                    return;
                // A null button is passed, because the call comes from a template choice and not
                // from a toolbar item.
                await this.Connect(t, null);
            }
        }

        #region NavigationKey interpreting


        /// <summary>
        /// Returns false and leaves guid empty and category null when the key is too short or the
        /// 36 characters after the prefix do not parse.
        /// </summary>
        public static bool TryParseParams(string navigationKey, out Guid guid, out string category)
        {
            guid = Guid.Empty;
            category = null;

            if (navigationKey.Length < "Data_".Length)
                return false;

            // Only the prefix length is used here. The next 36 characters must hold the ID in its
            // hyphenated form, e.g. "Data_" + 36 characters + "_Network".
            string s = navigationKey.Substring("Data_".Length);
            if (s.Length < 36)
                return false;

            if (!Guid.TryParse(s.Substring(0, 36), out guid))
                return false;
            // s now holds whatever follows the ID, which is empty when the key has no category.
            s = s.Substring(36);

            // Everything after the first underscore becomes the category, including any further
            // underscores. Text after the ID that lacks a leading underscore is ignored, and the
            // call still returns true with a null category.
            if (s.Length > 0 && s[0] == '_')
                category = s.Substring(1);

            return true;
        }
        #endregion
    }
}
