/*
 * Walks a Xamarin.Forms element tree in two directions. It goes upward through Parent links to
 * find an ancestor by type or by identity, and downward through container-specific child
 * properties to collect descendants of a type. The methods share no state, and each call starts
 * from the element it is given.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers
{
    public static class ElementExtensions
    {
        /// <summary>
        /// Find parent of specific type
        /// </summary>
        /// <typeparam name="T">Parent type</typeparam>
        public static T FindParent<T>(this Element element) where T : Element
        {
            // The starting element counts too: if it already is a T it is returned, and a null
            // result means nothing up to the root matched.
            while (element != null && !(element is T))
                element = element.Parent;

            return element as T;
        }

        /// <summary>
        /// Has parent
        /// </summary>
        /// <param name="parent">Parent element</param>
        public static bool HasParent(this Element element, Element parent)
        {
            while (element != null && element != parent)
                element = element.Parent;

            // When parent is null the loop runs to the root, and null == null makes the result
            // true.
            return element == parent;
        }

        public static IEnumerable<T> FindChildren<T>(this Element element) where T : Element
        {
            // Results come lazily in depth-first pre-order, so an element is yielded before its
            // descendants.
            if (element is T)
                yield return element as T;

            var views = new List<Element>();

            // These checks are not exclusive, so an element matching several of the types adds
            // children from each.
            if (element is ViewCell)
                views.Add((element as ViewCell).View);

            if (element is ContentPage)
                views.Add((element as ContentPage).Content);

            if (element is FlyoutPage)
            {
                views.Add((element as FlyoutPage).Flyout);
                views.Add((element as FlyoutPage).Detail);
            }

            if (element is MultiPage<Page>)
                views.AddRange((element as MultiPage<Page>).Children);


            if (element is ContentView)
                views.Add((element as ContentView).Content);

            if (element is ScrollView)
                views.Add((element as ScrollView).Content);

            if (element is Layout<View>)
                views.AddRange((element as Layout<View>).Children);

            if (element is TableView)
                views.AddRange((element as TableView).Root.SelectMany<TableSection, Cell>((TableSection a) => a));

            // A null entry, such as a page with no Content, yields nothing, because every type
            // test fails on null.
            foreach (var child in views)
                foreach (var item in child.FindChildren<T>())
                    yield return item;
        }
    }
}
