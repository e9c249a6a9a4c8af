// Does Android's part of a start and no more: runs the activities through the Android stand-in, then prints the page the app shows and its alerts.
using System;
using System.IO;
using Android.Content;
using MelteNex.XF.Android;
using MelteNex.XF.ViewModels;
using Xamarin.Forms;

public static class Program
{
    public static int Main(string[] args)
    {
        var main = new MainActivity();
        if (args.Length > 0)
        {
            // "Open with": Android starts LaunchFileActivity with the file as its data; it hands the path on to MainActivity.
            var launcher = new LaunchFileActivity { Intent = new Intent("android.intent.action.VIEW", Android.Net.Uri.Parse("file://" + Path.GetFullPath(args[0]))) };
            launcher.PerformCreate(null);
            main.Intent = launcher.StartedActivities.Count > 0 ? launcher.StartedActivities[0] : new Intent("android.intent.action.MAIN");
        }
        else
        {
            main.Intent = new Intent("android.intent.action.MAIN");
        }

        main.PerformCreate(null);
        main.PerformResume();

        // The app builds its first page once its settings have loaded.
        for (int i = 0; i < 100 && Application.Current?.MainPage == null; i++)
        {
            System.Threading.Thread.Sleep(100);
        }

        Print(Application.Current?.MainPage, "");
        foreach (var alert in main.Alerts)
        {
            Console.WriteLine($"alert: \"{alert.Title}\" {alert.Message}");
        }

        return Application.Current?.MainPage == null ? 1 : 0;
    }

    private static void Print(Page page, string indent)
    {
        if (page == null)
        {
            return;
        }

        Console.WriteLine($"{indent}{page.GetType().FullName} \"{page.Title}\" {page.BindingContext?.GetType().FullName}");
        if (page.BindingContext is DocNavigationViewModel documents)
        {
            PrintItems(documents, indent + "    - ");
        }

        if (page is FlyoutPage flyout)
        {
            Print(flyout.Flyout, indent + "  flyout: ");
            Print(flyout.Detail, indent + "  detail: ");
        }
        else if (page is NavigationPage navigation)
        {
            foreach (Page stacked in navigation.Navigation.NavigationStack)
            {
                Print(stacked, indent + "  ");
            }
        }
    }

    private static void PrintItems(DocNavigationViewModel item, string indent)
    {
        foreach (DocNavigationViewModel child in item.Children ?? new DocNavigationViewModel[0])
        {
            Console.WriteLine(indent + child.DisplayName);
            PrintItems(child, indent.Replace("- ", "  - "));
        }
    }
}
