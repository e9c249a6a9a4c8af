/*
 * Builds the grouped rows of PropertyDataItem objects that display a RoyalBase object's
 * properties, where each inner list is one section. CreateOverview puts together a header and
 * main-property section from CreateCategoryDataSource, a section of category entries from
 * ListAllCategories, and a final single-entry section. CreateCategoryDetails and
 * CreateAllCategories build per-category sections through GetCategoryProperties. The static
 * commonFields set and categoryComparer are shared by these methods, so property filtering and
 * category order stay in step. The only instance state is the store, which is read only to resolve
 * referenced credentials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CytaTro.Utils;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.ViewModels.Store;
using RoyalUtils;

namespace MelteNex.XF.Services;

public class PropertyDataService{
    /// <summary>
    /// Only read, in CreateCategoryDataSource, to look up credentials by ID or by name.
    /// </summary>
    readonly RoyalStore store;
    public PropertyDataService(RoyalStore store){
        this.store = store;
    }

    /// <summary>
    /// Always returns exactly three sections. The hard-coded indexes 0, 1 and 2 are valid only
    /// because each section's list is added just before it is filled.
    /// </summary>
    public List<List<PropertyDataItem>> CreateOverview(RoyalBase item) {
        var data = new List<List<PropertyDataItem>>();
        // First section
        {
            data.Add(new List<PropertyDataItem>());
            data[0].Add(new H1DataItem(item.Name, Views.Common.Images.GetRoyalObjectIcon(item, true)));
            foreach (var p in CreateCategoryDataSource(item)){
                data[0].Add(p);
            }
        }
        // Second section
        {
            data.Add(new List<PropertyDataItem>());
            data[1].Add(new H2DataItem(AppResources.OverviewSectionCommon));
            foreach (var p in ListAllCategories(item)){
                data[1].Add(p);
            }
        }
        // Third section
        {
            data.Add(new List<PropertyDataItem>());
            data[2].Add(new H2DataItem(AppResources.OverviewSectionAllCategories));
            // This section holds no property rows, only a header and one CategoryDataItem entry.
            data[2].Add(new CategoryDataItem(AppResources.OverviewSectionCategories));
        }

        return data;
    }

    /// <summary>
    /// Returns a single section. If no property of the category passes the filter, that section
    /// holds only the H2 header, because empty categories are not dropped here.
    /// </summary>
    public List<List<PropertyDataItem>> CreateCategoryDetails(RoyalBase item, string categoryName){
        var data = new List<List<PropertyDataItem>>(){ new List<PropertyDataItem>() };
        data[0].Add(new H2DataItem(categoryName));
        data[0].AddRange(GetCategoryProperties(item, categoryName));
        return data;
    }

    // Data source for Categories
    public List<List<PropertyDataItem>> CreateAllCategories(RoyalBase item){
        List<PropertyDataItem> items;
        List<List<PropertyDataItem>> data = new List<List<PropertyDataItem>>();
        // Counts only the sections actually added, so data[dsCounter] is always the list just
        // created. For categories A (2 rows), B (0 rows) and C (1 row), the result is [H2 A, a1,
        // a2] and [H2 C, c1], and B is skipped.
        int dsCounter = 0;  // datasource index
        foreach (var category in item.GetAllCategories().OrderBy(a => a, categoryComparer)){
            items = GetCategoryProperties(item, category).ToList();
            if (items.Count > 0){
                data.Add(new List<PropertyDataItem>());
                data[dsCounter].Add(new H2DataItem(category));
                data[dsCounter].AddRange(items);
                dsCounter++;
            }
        }
        return data;
    }

    /// <summary>
    /// Display text put on secret rows in place of their value. The value itself stays in
    /// ClipboardText or in the item's text and Data.
    /// </summary>
    static readonly string DataText = StringResources.Lookup(67040);
    /// <summary>
    /// Common fields in this set lose the common-field shortcut in the filters below, so they
    /// appear only when their value differs from the default.
    /// </summary>
    static readonly HashSet<string> commonFields = new HashSet<string>{
        StringResources.Lookup(66563),
        StringResources.Lookup(66578),
        StringResources.Lookup(66657),
        StringResources.Lookup(66684),
        StringResources.Lookup(66635),
        StringResources.Lookup(66630),
        StringResources.Lookup(66645),
        StringResources.Lookup(67488),
        StringResources.Lookup(67519),
        StringResources.Lookup(67466),
        StringResources.Lookup(67481),
        StringResources.Lookup(67479),
        StringResources.Lookup(67557),
        StringResources.Lookup(67571),
        StringResources.Lookup(67521),
        StringResources.Lookup(67551),
        StringResources.Lookup(67373),
        StringResources.Lookup(67387),
        StringResources.Lookup(67337),
        StringResources.Lookup(67335),
        StringResources.Lookup(67349),
        StringResources.Lookup(67427),
        StringResources.Lookup(67431),
    };
    /// <summary>
    /// Passed to CategoryComparer, which orders category names in CreateAllCategories and
    /// ListAllCategories.
    /// </summary>
    static readonly string[] categoryOrder = {
        StringResources.Lookup(67019),
        StringResources.Lookup(67011),
        StringResources.Lookup(67034),
        StringResources.Lookup(67030),
        StringResources.Lookup(66873),
        StringResources.Lookup(66869),
        StringResources.Lookup(66829),
        StringResources.Lookup(66821),
        StringResources.Lookup(66845),
        StringResources.Lookup(66920),
        StringResources.Lookup(66912),
        StringResources.Lookup(66937),
        StringResources.Lookup(66821),
        StringResources.Lookup(66942),
        StringResources.Lookup(66894),
        StringResources.Lookup(66884),
        StringResources.Lookup(66909),
        StringResources.Lookup(66731),
        StringResources.Lookup(66749),
        StringResources.Lookup(66696),
        StringResources.Lookup(66845),
        StringResources.Lookup(66712),
        StringResources.Lookup(66711),
        StringResources.Lookup(66788),
        StringResources.Lookup(66800),
        StringResources.Lookup(66764),
        StringResources.Lookup(66776),
        StringResources.Lookup(66769),
        StringResources.Lookup(66606),
        StringResources.Lookup(66621),
        StringResources.Lookup(66613),
        StringResources.Lookup(66571),
    };
    static readonly CategoryComparer categoryComparer = new CategoryComparer(categoryOrder);
    /// <summary>
    /// A lazy iterator that runs only when enumerated. Rows come out in a fixed order: type, file
    /// name, URI, credential mode, effective username and password, credential fields, to-do
    /// status, description, inline category, then underscore properties.
    /// </summary>
    IEnumerable<PropertyDataItem> CreateCategoryDataSource(RoyalBase item){
        RoyalConnection c = item as RoyalConnection;
        string info = item.ObjectTypeShort;
        // Connection templates wrap the short type name in the ConnectionTypeLink format.
        if (c != null && c.IsConnectionTemplate)
            info = string.Format(AppResources.ConnectionTypeLink, info);
        yield return new PropertyDataItem(StringResources.Lookup(67301), info) { CellStyle = TableViewCellStyle.MainProperty };
        if (item is DallaRex doc)
            yield return new PropertyDataItem(StringResources.Lookup(67320), doc.FileName) { CellStyle = TableViewCellStyle.MainProperty };
        // A web connection with a non-blank URI gets its own label. Any other connection,
        // including a web connection whose URI is blank, falls to the second branch and shows
        // c.URI under a different label.
        if (item is RoyalWebConnection webConnection && webConnection.URI.Trim().Length > 0)
            yield return new PropertyDataItem(StringResources.Lookup(67315), webConnection.URI) { CellStyle = TableViewCellStyle.MainProperty };
        else if (c != null)
            yield return new PropertyDataItem(StringResources.Lookup(67319), c.URI) { CellStyle = TableViewCellStyle.MainProperty };
        if (c != null){
            // Only modes 2, 3 and 4 add a credential row. Other values go straight to the
            // effective username and password rows.
            switch (c.CredentialMode){
                case 2:
                    yield return new PropertyDataItem(StringResources.Lookup(67274), StringResources.Lookup(67268)) { CellStyle = TableViewCellStyle.MainProperty };
                    break;
                case 3:
                    // Resolved by ID across any scope. The mode row gets an empty
                    // NavigationCommand when the credential is missing or its document has no
                    // password. A missing credential also adds a not-found row.
                    RoyalCredential sharedCredential = store.GetObjectByID(c.CredentialId, ObjectScopes.Any) as RoyalCredential;
                    yield return new PropertyDataItem(StringResources.Lookup(67274), StringResources.Lookup(67114))
                    {
                        CellStyle = TableViewCellStyle.MainProperty,
                        NavigationCommand = sharedCredential == null || sharedCredential.GetDocument().Password == null? string.Empty : StringResources.Lookup(67134)
                    };
                    if (sharedCredential == null)
                        yield return new PropertyDataItem(StringResources.Lookup(67134), StringResources.Lookup(67083) + AppResources.CredentialNotFound) { CellStyle = TableViewCellStyle.MainProperty };
                    break;
                case 4:
                    // Resolved by name instead of ID. In the not-found row, the name sits between
                    // two copies of the same lookup string.
                    RoyalCredential deprecatedSharedCredential = store.GetObjectByName(c.CredentialName, ObjectScopes.Any) as RoyalCredential;
                    yield return new PropertyDataItem(StringResources.Lookup(67274), StringResources.Lookup(67084))
                    {
                            CellStyle = TableViewCellStyle.MainProperty
                    };
                    if (deprecatedSharedCredential == null)
                        yield return new PropertyDataItem(StringResources.Lookup(67134), StringResources.Lookup(67100) + c.CredentialName + StringResources.Lookup(67100) + AppResources.CredentialNotFound) { CellStyle = TableViewCellStyle.MainProperty };
                    break;
            }
            if (!string.IsNullOrEmpty(c.EffectiveUsername))
                yield return new PropertyDataItem(StringResources.Lookup(67102), c.EffectiveUsername) { CellStyle = TableViewCellStyle.MainProperty };
            // The password text is never shown directly: the cell shows DataText, and the real
            // value is only carried in ClipboardText.
            if (!string.IsNullOrEmpty(c.EffectivePassword))
                yield return new PropertyDataItem(StringResources.Lookup(67177), DataText) { CellStyle = TableViewCellStyle.MainProperty, ClipboardText = c.EffectivePassword };
        }
        // Username and password rows are always emitted for a credential, even when empty. The
        // other credential fields appear only when non-empty.
        if (item is RoyalCredential credential){
            yield return new PropertyDataItem(StringResources.Lookup(67102), credential.UserName) { CellStyle = TableViewCellStyle.MainProperty };
            yield return new PropertyDataItem(StringResources.Lookup(67177), DataText) { CellStyle = TableViewCellStyle.MainProperty, ClipboardText = credential.Password };
            if (!string.IsNullOrEmpty(credential.PrivateKeyPath))
                yield return new PropertyDataItem(StringResources.Lookup(67168), credential.PrivateKeyPath) { CellStyle = TableViewCellStyle.MainProperty };
            if (!string.IsNullOrEmpty(credential.Passphrase))
                yield return new PropertyDataItem(StringResources.Lookup(67195), DataText) { CellStyle = TableViewCellStyle.MainProperty, ClipboardText = credential.Passphrase };
            if (!string.IsNullOrEmpty(credential.URL))
                yield return new PropertyDataItem(StringResources.Lookup(67188), credential.URL) { CellStyle = TableViewCellStyle.MainProperty };
        }
        if (item is RoyalToDo todo){
            string status;
            // Status 0 and 1 each map to their own label, and every other value maps to the third
            // label.
            if (todo.Status == 0)
                status = StringResources.Lookup(67144);
            else if (todo.Status == 1)
                status = StringResources.Lookup(67137);
            else
                status = StringResources.Lookup(67163);
            yield return new PropertyDataItem(StringResources.Lookup(67155), status) { CellStyle = TableViewCellStyle.MainProperty };
        }
        if (!string.IsNullOrWhiteSpace(item.Description))
            yield return new PropertyDataItem(StringResources.Lookup(65960), item.Description) { CellStyle = TableViewCellStyle.MainProperty };

        // Information items also inline the filtered properties of one fixed category.
        if (item is RoyalInformation){
            foreach (var p in GetCategoryProperties(item, StringResources.Lookup(65956)))
                yield return p;
        }

        // Takes underscore-prefixed property names not ending in "CR" and skips blank values. Each
        // underscore in the friendly name is doubled, so "_Port" becomes "__Port". Password
        // properties show DataText.
        foreach (var p in item.GetAllPropertyNames("", false).Where(a => a.Name.StartsWith("_") && !a.Name.EndsWith("CR"))){
            string text = item.GetPropertyValueByName(p.Name);
            if (string.IsNullOrWhiteSpace(text))
                continue;
            PropertyDataItem pdi = new PropertyDataItem(p.FriendlyName.Replace("_", "__"), text)
            {
                CellStyle = TableViewCellStyle.MainProperty
            };
            if (p.IsPasswordProperty)
                pdi.DataText = DataText;
            yield return pdi;
        }
    }

    /// <summary>
    /// Keeps properties of the given category that are not hidden (one named property is exempt)
    /// and not one excluded name. A property must also either be a common field outside
    /// commonFields or hold a non-default value. For example, a field in commonFields stays hidden
    /// at its default value and appears once changed. Results are ordered by the default comparer
    /// of the property type.
    /// </summary>
    IEnumerable<PropertyDataItem> GetCategoryProperties(RoyalBase item, string category){
        IEnumerable<RoyalPropertyBase> categoryProperties = item.RegisteredProperties.Values.Where(a => a.Category == category
            && (!a.IsHiddenProperty || a.Name == StringResources.Lookup(67247))
            && ((a.IsCommonField && !commonFields.Contains(a.Name)) || !item.PropertyHasDefaultValue(a.Name))
            && a.Name != StringResources.Lookup(67237)).OrderBy(a => a);
        foreach (var p in categoryProperties){
            // This one property expands into the item's custom property list instead of a single
            // row.
            if (p.Name == StringResources.Lookup(67260)){
                List<RoyalCustomProperty> customProperties = item.CustomPropertiesList;

                foreach (RoyalCustomProperty custom in customProperties){
                    // Custom entries of one type become H3 sub-headers, date entries get formatted
                    // text, and all others use DecodedValue.ToString(), which gives null text when
                    // DecodedValue is null.
                    if (custom.Type == StringResources.Lookup(67215)){
                        yield return new H3DataItem(custom.Name);
                    }
                    else if (custom.Type == StringResources.Lookup(67202)){
                        // The cast assumes a date-typed custom property always decodes to a
                        // DateTime.
                        DateTime date = (DateTime)custom.DecodedValue;
                        string dateValue;
                        // One DateComponents value uses a fixed format string, and every other
                        // value uses AppResources.FormatCommonItemDate.
                        if (custom.DateComponents == StringResources.Lookup(67225))
                            dateValue = date.ToString(StringResources.Lookup(67226));
                        else
                            dateValue = AppResources.FormatCommonItemDate(date);
                        yield return new PropertyDataItem(custom.Name, dateValue) { Data = dateValue };
                    }
                    else {
                        PropertyDataItem customItem = new PropertyDataItem(custom.Name, custom.DecodedValue?.ToString()) { Data = custom.DecodedValue };
                        if (custom.Type == StringResources.Lookup(67221))
                            customItem.DataText = DataText;
                        yield return customItem;
                    }
                }
            }
            else {
                // The visible text comes from GetPropertyValueByName, while Data holds the raw
                // value, or null when there is none.
                PropertyDataItem pdi = new PropertyDataItem(p.FriendlyName, item.GetPropertyValueByName(p.Name))
                {
                    Data = item.GetPropertyValue<object>(p.Name, null)
                };
                if (p is RoyalPasswordProperty)
                    pdi.DataText = DataText;
                yield return pdi;
            }
        }
    }

    // ********************** List all Categories **********************
    IEnumerable<PropertyDataItem> ListAllCategories(RoyalBase item){
        // Uses a filter of the same shape as GetCategoryProperties, with its own exempt and
        // excluded names. A category is listed once, and only if at least one of its properties
        // passes.
        IEnumerable<string> categories = item.RegisteredProperties.Values.Where(a => (!a.IsHiddenProperty || a.Name == StringResources.Lookup(67422)) && ((a.IsCommonField && !commonFields.Contains(a.Name)) || !item.PropertyHasDefaultValue(a.Name)) && a.Name != StringResources.Lookup(67412)).Select(a => a.Category).Distinct();
        // Uses the same comparer as CreateAllCategories, so the overview list and the full
        // category view share one order.
        categories = categories.OrderBy(a => a, categoryComparer);
        return categories.Select(a => new CategoryDataItem(a));
    }
}
