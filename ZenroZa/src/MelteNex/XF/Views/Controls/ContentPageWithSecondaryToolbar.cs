/*
 * A content page that keeps a separate list of secondary toolbar items and shows them in one of
 * two ways. InitializeToolbarItems resolves an IShowActions service. If none resolves, the
 * secondary items are added straight to the page toolbar. Otherwise a single "More" item stands in
 * for them, and tapping it, or calling ShowContextMenu, passes the list to the service with the
 * tint colour and menu width. Until InitializeToolbarItems runs, _actions is null, so
 * OnMoreClicked and ShowContextMenu do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MelteNex.XF.Interfaces;
using XLabs.Ioc;

namespace MelteNex.XF.Views.Controls
{
    public class ContentPageWithSecondaryToolbar : ContentPage
    {
        /// <summary>
        /// Assigned only in InitializeToolbarItems; while null, the More item is neither refreshed
        /// nor acted on.
        /// </summary>
        IShowActions _actions;

        ToolbarItem _moreToolbarItem;
        /// <summary>
        /// Created on first access, so items can be added before InitializeToolbarItems runs.
        /// </summary>
        List<ToolbarItem> _secondaryToolbarItems;
        public IList<ToolbarItem> SecondaryToolbarItems
        {
            get
            {
                if (_secondaryToolbarItems == null)
                    _secondaryToolbarItems = new List<ToolbarItem>();

                return _secondaryToolbarItems;
            }
        }

        /// <summary>
        /// Passed as the menu width to both DisplayToolbarItems calls.
        /// </summary>
        private int _secondaryMenuWidth = 200;
        protected int SecondaryMenuWidth
        {
            get { return _secondaryMenuWidth; }
            set { _secondaryMenuWidth = value; }
        }

        /// <summary>
        /// Passed as the tint colour to both DisplayToolbarItems calls.
        /// </summary>
        private Color _menuItemTintColor = Color.Transparent;
        protected Color MenuItemTintColor
        {
            get { return _menuItemTintColor; }
            set { _menuItemTintColor = value; }
        }

        protected virtual void InitializeToolbarItems()
        {
            _actions = Resolver.Resolve<IShowActions>();
            if (_actions == null)
            {
                // Items are copied once, so later additions to SecondaryToolbarItems do not reach
                // the toolbar in this branch.
                foreach (var item in SecondaryToolbarItems)
                    this.ToolbarItems.Add(item);
            }
            else
            {
                RefreshMoreIcon();
            }
        }

        /// <summary>
        /// Keeps the More item in step with the list: it is added only when secondary items exist
        /// and none is shown yet, and removed once the list is empty. Its priority is the toolbar
        /// count at the time it is added.
        /// </summary>
        protected void RefreshMoreIcon()
        {
            var resource = (FileImageSource)ImageSource.FromFile("secondary_menu.png");
            if (_moreToolbarItem == null)
            {
                if (this.SecondaryToolbarItems.Count > 0)
                {
                    _moreToolbarItem = new ToolbarItem(MelteNex.XF.Resources.Strings.More, resource.File, OnMoreClicked, ToolbarItemOrder.Default, this.ToolbarItems.Count);
                    this.ToolbarItems.Add(_moreToolbarItem);
                }
            }
            else if (this.SecondaryToolbarItems.Count == 0)
            {
                this.ToolbarItems.Remove(_moreToolbarItem);
                _moreToolbarItem = null;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The secondary list may have changed with the new context, so the More item is
            // re-evaluated.
            if (_actions != null)
                RefreshMoreIcon();

            // The secondary items are passed the page's BindingContext explicitly, so their
            // bindings resolve against it.
            foreach (var item in this.SecondaryToolbarItems)
                SetInheritedBindingContext(item, BindingContext);
        }

        protected void OnMoreClicked()
        {
            // A local copy keeps the null check and the call on the same reference.
            var actions = _actions;
            if (actions == null)
                return;

            actions.DisplayToolbarItems(this.SecondaryToolbarItems, _moreToolbarItem, this.MenuItemTintColor, this.SecondaryMenuWidth);
        }

        /// <summary>
        /// Shows the same secondary items as OnMoreClicked, but anchored at a point rather than at
        /// the More item.
        /// </summary>
        protected void ShowContextMenu(Point position)
        {
            var actions = _actions;
            if (actions == null)
                return;

            actions.DisplayToolbarItems(this.SecondaryToolbarItems, position, this.MenuItemTintColor, this.SecondaryMenuWidth);
        }
    }
}
