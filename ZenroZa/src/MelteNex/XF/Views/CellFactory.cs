/*
 * Picks a Xamarin.Forms cell for a property item by running checks in a fixed order: runtime type,
 * cell style, label text, then the type of its data, falling back to a plain text cell. Earlier
 * checks win, so a main-property item gets a text cell even when its data is a bool.
 */
using System;
using MelteNex.XF.ViewModels.Store;
using MelteNex.XF.Views.Cells;
using Xamarin.Forms;

namespace MelteNex.XF.Views
{
    public class CellFactory
    {
        public virtual Cell Create(PropertyDataItem propertyItem)
        {
            // Heading and category items are matched by runtime type first, so their style, label
            // and data are never examined.
            switch (propertyItem)
            {
                case H1DataItem property1Ds:
                    return new PropertyH1Cell(property1Ds);
                case H2DataItem property2Ds:
                    return new PropertyH2Cell(property2Ds);
                case H3DataItem property3ds:
                    return new PropertyH3Cell(property3ds);
                case CategoryDataItem category:
                    return new PropertySectionCell(category);
            }

            if (propertyItem.CellStyle == TableViewCellStyle.MainProperty)
            {
                return new TextPropertyCell(propertyItem);
            }

            if (propertyItem.LabelText == "html")
            {
                return new HtmlCell(propertyItem);
            }

            // Null data stops here, before the casts and the ToString call below.
            if (propertyItem.Data == null)
            {
                return new TextPropertyCell(propertyItem);
            }

            if (propertyItem.Data as bool? != null)
            {
                return new BoolPropertyCell(propertyItem);
            }

            if (propertyItem.Data as int? != null)
            {
                return new NumericPropertyCell(propertyItem);
            }

            // A label match alone is enough here; only the exact four spellings listed qualify.
            if ((propertyItem.Data as string != null && propertyItem.Data.ToString().Contains("cred.")) || propertyItem.LabelText == "note" || propertyItem.LabelText == "Note" || propertyItem.LabelText == "description" || propertyItem.LabelText == "Description")
            {
                return new EditorCell(propertyItem);
            }

            // The date is formatted with the current culture's default pattern into DataText, then
            // shown as ordinary text.
            if (propertyItem.Data is DateTime d)
            {
                propertyItem.DataText = d.ToString();
            }

            return new TextPropertyCell(propertyItem);
        }
    }
}
