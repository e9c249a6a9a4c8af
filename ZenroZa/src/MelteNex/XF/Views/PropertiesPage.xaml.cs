/*
 * Each time the binding context changes, the page rebuilds its secondary menu from the view
 * model's templates, refills the table of property groups, and then decides how to show the
 * connect action. If CanConnect allows connecting, WPF shows the connect action as a toolbar item
 * and other platforms show it as a floating button; otherwise neither is shown. The floating
 * button is created once and afterwards only shown or hidden. Whichever control is shown is
 * rebound to the page's current binding context.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MelteNex.XF.Helpers;
using MelteNex.XF.Services;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Store;
using MelteNex.XF.Views.Controls;
using XLabs.Ioc;

namespace MelteNex.XF.Views
{
    public partial class PropertiesPage : ContentPageWithSecondaryToolbar
    {
        private FloatingActionButton Fab;

        private PropertiesViewModel ViewModel => BindingContext as PropertiesViewModel;

        public PropertiesPage()
        {
            InitializeComponent();

            InitializeToolbarItems();

            MenuItemTintColor = ColorPalette.GetDarkAdaptiveFontColor();
            SecondaryMenuWidth = 250;
        }

        protected override void OnBindingContextChanged()
        {
            // Clearing first stops menu entries from an earlier binding context from piling up
            // when the context changes again.
            SecondaryToolbarItems.Clear();

            if (ViewModel?.Templates?.Count > 0)
            {
                for (int i = 0; i < ViewModel.Templates.Count; i++)
                {
                    var item = ViewModel.Templates[i];

                    // Each related connection becomes a secondary menu entry, and the connection
                    // itself is passed to TemplateSelectedCommand.
                    var menuItem = new ToolbarItem
                    {
                        Text = item.Name,
                        IconImageSource = ImageService.Instance.GetImageSourceFromFile(item),
                        Command = ViewModel.TemplateSelectedCommand,
                        CommandParameter = item,
                        Order = ToolbarItemOrder.Secondary
                    };
                    SecondaryToolbarItems.Add(menuItem);
                }
            }
            base.OnBindingContextChanged();

            // From here on the view model must be non-null, since InitTable and CanConnect use it
            // without a null check, unlike the template loop above.
            InitTable(ViewModel);

            if (ViewModel.CanConnect(ToolbarItemConnect))
            {
                if (Device.RuntimePlatform == Device.WPF)
                {
                    ShowConnectButtons(true, false);
                }
                else
                {
                    ShowConnectButtons(false, true);
                }
            }
            else
            {
                ShowConnectButtons(false, false);
            }
        }

        private void InitTable(PropertiesViewModel viewModel)
        {
            var groups = viewModel.Properties;
            var service = Resolver.Resolve<CellFactory>();

            // Clearing the root makes a repeated context change replace the sections rather than
            // append to them.
            Table.Root.Clear();

            // Each group becomes one TableSection in group order, and each item in it becomes one
            // cell built by the resolved CellFactory.
            foreach (var group in groups)
            {
                var section = new TableSection();

                foreach (var item in group)
                {
                    var cell = service.Create(item);
                    // Only category items get a tap handler, which passes the item's LabelText to
                    // ItemTapped.
                    if (item is CategoryDataItem)
                        cell.Tapped += (sender, e) => viewModel.ItemTapped.Execute(item.LabelText);
                    section.Add(cell);
                }

                Table.Root.Add(section);
            }

            // Forcing a size update after rebuilding makes the table measure the new rows.
            Table.ForceUpdateSize();
        }

        private void ShowConnectButtons(bool showAccelerator, bool showFab)
        {
            if (showAccelerator)
            {
                // The Contains check keeps the item from being inserted twice; inserting at index
                // 0 puts it first in the toolbar.
                if (!ToolbarItems.Contains(ToolbarItemConnect))
                {
                    ToolbarItems.Insert(0, ToolbarItemConnect);
                }

                ToolbarItemConnect.BindingContext = BindingContext;
            }
            else
            {
                if (ToolbarItems.Contains(ToolbarItemConnect))
                {
                    ToolbarItems.Remove(ToolbarItemConnect);
                }
            }

            if (showFab)
            {
                // Later calls reuse this button, so its binding and placement are set up only on
                // the first call.
                if (Fab == null)
                {
                    Fab = new FloatingActionButton
                    {
                        Image = ImageService.Instance.GetFabImageSource(Common.Images.PlaySmall)
                    };

                    Fab.SetBinding(FloatingActionButton.TappedCommandProperty, nameof(PropertiesViewModel.StartCommand));

                    // The offsets place the button's corner from the right and bottom edges; for
                    // example, with the check true on a non-phone device, both become 72 + 8 = 80.
                    var heightOffset = FileSystemDetail.IsAtLeast(FileSystem.TrueSafeArea) ? 72 : 89;
                    var widthOffset = FileSystemDetail.IsAtLeast(FileSystem.TrueSafeArea) ? 72 : 83;

                    if (Device.Idiom != TargetIdiom.Phone)
                    {
                        heightOffset += 8;
                        widthOffset += 8;
                    }

                    // The constraints are evaluated against the parent's current size, so the
                    // button follows the page when it is resized.
                    Root.Children.Add(Fab,
                        Constraint.RelativeToParent(parent => parent.Width - widthOffset),
                        Constraint.RelativeToParent(parent => parent.Height - heightOffset)
                    );
                }

                Fab.IsVisible = true;
                Fab.BindingContext = BindingContext;
            }
            else
            {
                // The button is hidden rather than removed, so showing it again only needs
                // IsVisible and a new binding context.
                if (Fab != null)
                {
                    Fab.IsVisible = false;
                }
            }
        }
    }
}
