/*
 * Wraps one item of a document tree (a folder, connection, dynamic folder or document) for display
 * in a navigation list, with its icon, name, detail line, color and context-menu actions. The
 * constructor reads the model once to fill the display properties, and folder children are wrapped
 * lazily the first time Children is read. Taps, searches and property views go through
 * Framework.PageNavigation. Framework.BlockDocumentTapping is a shared flag that stops overlapping
 * taps. Dynamic folders can be reloaded or cancelled through a script runner resolved from the IoC
 * container, after which the document tree is refreshed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.Models;
using MelteNex.XF.Services;
using Xamarin.Forms;
using XLabs.Ioc;
using Framework = MelteNex.XF.Framework;

namespace MelteNex.XF.ViewModels
{
    public partial class DocNavigationViewModel : ViewModel, Interfaces.INavigatable
    {
        TaltaBex.RoyalBase model;
        string icon;
        byte[] iconBytes;
        bool tintIcon;
        string displayName;
        string detail;
        string color;
        bool hasChildren;
        /// <summary>
        /// True while a dynamic-folder load started here is running; ReloadDynamicFolder reads it
        /// to decide between starting a load and cancelling one.
        /// </summary>
        bool dynamicFolderIsReloading;
        /// <summary>
        /// Lazy cache of wrapped children, filled on first read of Children for folders only.
        /// </summary>
        protected IList<DocNavigationViewModel> children;
        DocNavigationViewModel selectedItem;
        ICommand itemTappedCommand;
        ICommand openFileCommand;
        //Context menu commands
        ICommand openSettingsCommand;
        ICommand openFolderPropertiesCommand;
        ICommand searchFocusedCommand;
        ICommand closeCommand;
        ICommand unlockDocumentCommand;
        ICommand reloadDynamicFolderCommand;
        string unlockMenuText;

        /// <summary>
        /// Most display properties below have plain setters that only assign the field; Color,
        /// HasChildren, Children, SelectedItem and UnlockMenuText go through SetProperty instead.
        /// </summary>
        public virtual TaltaBex.RoyalBase Model
        {
            get { return model; }
            protected set { model = value; }
        }

        public virtual string Icon
        {
            get { return icon; }
            protected set { icon = value; }
        }

        public virtual byte[] IconBytes
        {
            get { return iconBytes; }
            protected set { iconBytes = value; }
        }

        public virtual bool TintIcon
        {
            get { return tintIcon; }
            protected set { tintIcon = value; }
        }

        public virtual string DisplayName
        {
            get { return displayName; }
            protected set { displayName = value; }
        }

        public virtual string Detail
        {
            get { return detail; }
            protected set { detail = value; }
        }

        public virtual string Color
        {
            get { return color; }
            protected set { SetProperty(ref color, value); }
        }

        public virtual bool HasChildren
        {
            get { return hasChildren; }
            set { SetProperty(ref hasChildren, value); }
        }

        public bool DynamicFolderIsReloading
        {
            get { return dynamicFolderIsReloading; }
            set { SetProperty(ref dynamicFolderIsReloading, value); }
        }

        public virtual IList<DocNavigationViewModel> Children
        {
            get
            {
                // Builds the wrappers once and caches them, so later reads return the same list. A
                // non-folder model gives null.
                if (children == null && Model is RoyalFolder folder)
                    children = folder.GetChildren().Select(a => new DocNavigationViewModel(a)).ToList();
                return children;
            }
            set { SetProperty(ref children, value); }
        }

        public DocNavigationViewModel SelectedItem
        {
            get { return selectedItem; }
            set { SetProperty(ref selectedItem, value); }
        }

        public virtual string SearchText
        {
            // Always reads as empty, so a bound search box is cleared after each query.
            get { return string.Empty; }
            set
            {
                // Empty input does nothing; any other text opens a search page for it, then
                // notifies so the binding re-reads the empty value.
                if (string.IsNullOrEmpty(value))
                    return;
                Framework.PageNavigation.PushAsync(new SearchViewModel(value), false);
                NotifyPropertyChanged("SearchText");
            }
        }

        public bool CanOpenFile => OpenFileCommand.CanExecute(null);
        public ICommand ItemTappedCommand
        {
            get => itemTappedCommand;
            protected set => itemTappedCommand = value;
        }

        public ICommand OpenFileCommand
        {
            get => openFileCommand;
            protected set => openFileCommand = value;
        }

        public ICommand OpenSettingsCommand { get => openSettingsCommand; private set => openSettingsCommand = value; }
        public ICommand OpenFolderPropertiesCommand { get => openFolderPropertiesCommand; private set => openFolderPropertiesCommand = value; }
        public ICommand SearchFocusedCommand { get => searchFocusedCommand; private set => searchFocusedCommand = value; }
        public ICommand CloseCommand { get => closeCommand; private set => closeCommand = value; }
        public ICommand UnlockDocumentCommand { get => unlockDocumentCommand; private set => unlockDocumentCommand = value; }
        public ICommand ReloadDynamicFolderCommand { get => reloadDynamicFolderCommand; private set => reloadDynamicFolderCommand = value; }
        public virtual string UnlockMenuText
        {
            get { return unlockMenuText; }
            set { SetProperty(ref unlockMenuText, value); }
        }

        /// <summary>
        /// Paired with TryParseParams, which strips the same prefix to get the ID back as a Guid.
        /// </summary>
        public virtual string NavigationKey => "DocNavigationViewModel_" + Model.ID.ToString();

        public DocNavigationViewModel(TaltaBex.RoyalBase model) : this()
        {
            Model = model;
            // Custom image bytes are loaded before the icon choice below because TintIcon in the
            // else branch depends on whether IconBytes is still null.
            if (Model.HasCustomImage)
                IconBytes = Views.Common.Images.GetCustomImage(Model, 32);
            if (!string.IsNullOrEmpty(Model.CustomImageName))
            {
                Icon = Model.CustomImageName;
                // A named custom image is tinted only when its name contains "ii_"; a default icon
                // is tinted only when no custom image bytes were loaded.
                TintIcon = Icon.Contains("ii_");
            }
            else
            {
                Icon = Views.Common.Images.GetRoyalObjectIcon(Model, true);
                TintIcon = IconBytes == null;
            }
            DisplayName = Model.Name;
            Detail = GetDetail(Model);
            Color = GetColor(Model);
            HasChildren = Model is RoyalFolder;
            Children = null;
            // Close and lock commands exist only for document models, and the unlock command only
            // when lockdown is configured for that document.
            if (Model is DallaRex doc && doc != null)
            {
                CloseCommand = new Command(Close);
                if (doc.IsLockdownConfigured())
                {
                    UnlockDocumentCommand = new Command(Unlock);
                    UpdateUnlockMenuText();
                }
            }
            if (Model is RoyalDynamicFolder df && Model != null)
                DynamicFolderIsReloading = df.IsLoading;
        }

        /// <summary>
        /// A named color is looked up in the palette theme. On success this instance subscribes to
        /// "ColorUpdated" so UpdateColor can look it up again when the palette changes. Otherwise
        /// the model's raw Color is used and no subscription is made.
        /// </summary>
        string GetColor(RoyalBase a)
        {
            if (!string.IsNullOrEmpty(a.ColorName))
            {
                if (Resolver.Resolve<PaletteThemeManager>().TryGetNamedColor(a.ColorName, out var color))
                {
                    MessagingCenter.Subscribe<object>(this, "ColorUpdated", UpdateColor);
                    return color;
                }
            }
            return a.Color;
        }

        /// <summary>
        /// If the name no longer resolves, the previous color is kept.
        /// </summary>
        void UpdateColor(object a)
        {
            if (Resolver.Resolve<PaletteThemeManager>().TryGetNamedColor(Model.ColorName, out var color))
                Color = color;
        }

        public void UpdateUnlockMenuText()
        {
            // The menu offers unlocking while the document is locked down and locking otherwise.
            if (Model is DallaRex doc && doc != null)
                UnlockMenuText = doc.IsCurrentlyLockedDown() ? Resources.Intl.DocNavigationMenu_UnlockDocumentMenuText : Resources.Intl.DocNavigationMenu_LockdownDocumentMenuText;
        }

        /// <summary>
        /// Joins a connection's URI and the description with " - ", leaving out parts that repeat
        /// the name. Example: a connection named "Srv" with URI "host1" and description "prod"
        /// gives "host1 - prod". The same connection with description "host1" gives just "host1". A
        /// non-connection whose description equals its name gives an empty string.
        /// </summary>
        static string GetDetail(RoyalBase a)
        {
            StringBuilder sb = new StringBuilder();
            //Add connection uri
            if (a is RoyalConnection rc)
            {
                if (!string.IsNullOrWhiteSpace(rc.URI) && rc.URI != a.Name)
                    sb.Append(rc.URI);
            }
            //Make sure the description doesn't match anything.
            if (string.IsNullOrWhiteSpace(a.Description) || a.Description == a.Name || a.Description == sb.ToString())
                return sb.ToString();
            if (sb.Length > 0)
                sb.Append(" - ");
            sb.Append(a.Description);
            return sb.ToString();
        }

        public async virtual void OnItemTapped(DocNavigationViewModel selectedItem)
        {
            // The shared flag drops a tap that arrives while another tap is still navigating;
            // finally clears it even if navigation throws.
            if (Framework.BlockDocumentTapping)
                return;
            try
            {
                Framework.BlockDocumentTapping = true;
                // Folders open as a new navigation level, but only when this instance is the
                // current document navigation. Any other item opens its properties page.
                if (selectedItem.Model is RoyalFolder)
                {
                    selectedItem.SelectedItem = null;
                    if (Framework.CurrentDocNavigation == this)
                        await Framework.PageNavigation.PushAsync(selectedItem, true);
                }
                else await NavigateProperties(selectedItem.Model);
            }
            finally { Framework.BlockDocumentTapping = false; }
        }

        /// <summary>
        /// Navigates to the Properties page.
        /// </summary>
        /// <returns>The properties.</returns>
        /// <param name="model">Model.</param>
        public async virtual Task NavigateProperties(RoyalBase model, bool forceOpen = false)
        {
            // The second PushAsync argument is true for non-folders, or for any model when
            // forceOpen is set.
            await Framework.PageNavigation.PushAsync(new PropertiesViewModel(model), forceOpen || !(model is RoyalFolder));
        }

        internal async virtual void OpenSettingsAsync()
        {
            // Returns without navigating when Framework.SingleThreaded is set or
            // Framework.HasLockdownMenuOpen is false.
            if (Framework.SingleThreaded || !Framework.HasLockdownMenuOpen)
                return;
            SelectedItem = null;
            await NavigateProperties(Model);
        }

        async void OpenFolderProperties()
        {
            // forceOpen makes the push argument true even though the model is a folder.
            await NavigateProperties(Model, true);
        }

        bool CanOpenFolderProperties() => !Framework.IsPhone && Model is RoyalFolder;

        bool CanExecuteContextMenu(object arg)
        {
            // Enables the context-menu action only for dynamic folders.
            return Model is RoyalDynamicFolder;
        }
        /// <summary>
        /// Works as a toggle. While a reload is running, a second call clears the flag and starts
        /// cancellation on the thread pool without awaiting it. Otherwise it runs the load on the
        /// thread pool and then refreshes the document tree.
        /// </summary>
        public async void ReloadDynamicFolder(object arg)
        {
            // The cast throws unless Model is a RoyalDynamicFolder, so callers must only invoke
            // this for dynamic folders.
            var folder = (RoyalDynamicFolder)Model;
            var service = Resolver.Resolve<DynamicFolderScriptRunner>();
            if (DynamicFolderIsReloading)
            {
                DynamicFolderIsReloading = false;
                _ = Task.Run(() => service.CancelFolderScript((RoyalDynamicFolder)Model));
                return;
            }
            DynamicFolderIsReloading = true;
            try
            {
                await Task.Run(async () => await service.LoadDynamicFolder(folder));
            }
            catch (ScriptInterpreterInvalidException ex)
            {
                // This error dialog is awaited; the dialogs in the handlers below are started
                // without waiting.
                await Dialog.Message(Resources.Intl.Main_Error, String.Format(Resources.Intl.DynamicFolder_InvalidScript_format, Resources.Intl.DynamicFolder_InvalidScript, ex.GetCustomizedMessage()), Resources.Intl.Okay);
            }
            catch (System.OperationCanceledException)
            {
                // A cancelled load returns here and so skips the tree refresh at the end.
                return;
            }
            catch (DraroTecNotFoundException)
            {
                _ = Dialog.Message(Resources.Intl.Main_Error, Resources.Intl.DynamicFolder_ErrorNoServer, Resources.Intl.Okay);
            }
            catch (DynamicFolderScriptFailedException ex)
            {
                // Prefers the inner exception's message and falls back to the outer one when there
                // is no inner exception.
                string msg = ex.InnerException?.Message;
                if (msg == null)
                    msg = ex.Message;
                _ = Dialog.Message(Resources.Intl.Main_Error, string.Format(Resources.Intl.DynamicFolder_UnableLoad, msg), Resources.Intl.Okay);
            }
            catch (DeserializeQuasaVanException ex)
            {
                _ = Dialog.Message(Resources.Intl.Main_Error, string.Format(Resources.Intl.DynamicFolder_InvalidJson, ex.Message), Resources.Intl.Okay);
            }
            catch (WrongJsonFormatException)
            {
                _ = Dialog.Message(Resources.Intl.Main_Error, Resources.Intl.DynamicFolder_InvalidFormat, Resources.Intl.Okay);
            }
            catch (CouldntRefreshFolderException ex)
            {
                _ = Dialog.Message(Resources.Intl.Main_Error, String.Format(Resources.Intl.DynamicFolder_RefreshFailed, ex.Message), Resources.Intl.Okay);
            }
            Framework.RefreshDocumentTree(this);
        }

        /// <summary>
        /// Throws if navigationKey is shorter than the prefix. Example: "DocNavigationViewModel_"
        /// followed by a GUID string yields that GUID and true.
        /// </summary>
        public static bool TryParseParams(string navigationKey, out Guid guid) => Guid.TryParse(navigationKey.Substring("DocNavigationViewModel_".Length), out guid);

        void Close()
        {
            // Returns at once; the document is closed on the thread pool after a 300 ms delay.
            _ = Task.Run(async () =>
            {
                await Task.Delay(300);
                CoreMethodsHelper.CloseSelectedDocument((DallaRex)Model);
            });
        }

        async void Unlock()
        {
            DallaRex doc = (DallaRex)Model;
            // When the document is locked down, a PIN popup is shown, and the menu switches to the
            // lockdown wording only if the popup returns true.
            if (doc.IsCurrentlyLockedDown())
            {
                if (await RoyalPinManager.ShowPinPopup(Model))
                    UnlockMenuText = Resources.Intl.DocNavigationMenu_LockdownDocumentMenuText;
                return;
            }
            // When the document is not locked down, the lockdown password is set to an empty
            // string and the menu switches to the unlock wording.
            doc.LockdownPassword = string.Empty;
            UnlockMenuText = Resources.Intl.DocNavigationMenu_UnlockDocumentMenuText;
        }

        async void SearchFocused()
        {
            // Opens the search page with empty text, unlike SearchText, which ignores empty input.
            await Framework.PageNavigation.PushAsync(new SearchViewModel(string.Empty), false);
        }
    }
}
