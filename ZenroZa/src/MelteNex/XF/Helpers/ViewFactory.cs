using System;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.Helpers
{
	/// <summary>
	/// Links each view model type to its page type; pages are built through the container, so their
	/// constructor parameters are injected.
	/// </summary>
	public static class ViewFactory
	{
		private static readonly Dictionary<Type, Type> pages = new Dictionary<Type, Type>();

		public static IEnumerable<Type> ViewModelTypes => pages.Keys;

		public static void Register<TView, TViewModel>() where TView : Page where TViewModel : class
		{
			pages[typeof(TViewModel)] = typeof(TView);
		}

		public static Page CreatePage(object viewModel)
		{
			var type = viewModel.GetType();
			while (type != null && !pages.ContainsKey(type))
				type = type.BaseType;
			if (type == null)
				throw new InvalidOperationException($"No page is registered for {viewModel.GetType()}.");

			var page = (Page)Resolver.Resolve(pages[type]);
			page.BindingContext = viewModel;
			return page;
		}
	}
}
