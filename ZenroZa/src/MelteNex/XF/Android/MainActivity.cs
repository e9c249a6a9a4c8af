/*
 * Hosts the Xamarin.Forms application as a single-instance launcher activity and opens documents
 * whose path arrives as an intent extra. OnCreate does one-time service setup, initializes the
 * platform libraries and loads App. Later file launches arrive through OnNewIntent, which swaps in
 * the new Intent so that OnPostResume can read and then clear the path extra. Activity results are
 * republished through the ActivityResult event, permission results go to Xamarin.Essentials, and
 * back presses go to the popup library first.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Content;
using MelteNex.XF;
using MelteNex.XF.Android;
using Rg.Plugins.Popup;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MelteNex.XF.Android
{
    [Activity(MainLauncher = true, LaunchMode = LaunchMode.SingleInstance, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.UiMode | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.KeyboardHidden, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Android context to work with within the app.
        /// </summary>
        public static global::Android.Content.Context AndroidContext => Xamarin.Forms.Forms.Context;

        /// <summary>
        /// Allows the usage of ActivityResult as an event.
        /// </summary>
        public event Action<int, Result, Intent> ActivityResult;

        protected override void OnCreate(Bundle bundle)
        {
            // The splash theme is applied before base.OnCreate so it is in effect when the window
            // is first created.
            SetTheme(Resource.Style.SplashTheme);
            base.OnCreate(bundle);

            // Service registration and folder creation run only while the platform flag reports no
            // prior initialization, so recreating the activity does not register services twice.
            if (!PlatformFlags.ServicesInitialized())
            {
                ServiceInitializer.Initialize(this);
                AndroidServices.Register(XLabs.Ioc.Resolver.Resolve<XLabs.Ioc.IDependencyContainer>());

                ResourceSetup.CreateFolders();
            }

            Xamarin.Essentials.Platform.Init(this, bundle);
            Popup.Init(this);
            Xamarin.Forms.Forms.SetFlags(StringResources.Lookup(23964));
            Xamarin.Forms.Forms.Init(this, bundle);
            FormsAppCompatActivity.ToolbarResource = MelteNex.XF.Android.Resource.Layout.Toolbar;
            FormsAppCompatActivity.TabLayoutResource = MelteNex.XF.Android.Resource.Layout.Tabbar;

            // LoadApplication comes after every Init call and the toolbar and tab layout
            // assignments, so App starts with them already configured.
            LoadApplication(new App());

            // Shared code can send this message to restore the status bar after something has
            // changed it.
            MessagingCenter.Subscribe<object>(this, StringResources.Lookup(23937), (sender) =>
            {
                this.FixView();
            });

            //Prevent screenshots and screen recording of the window
            Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // With SingleInstance, a new launch reuses this activity, so replacing Intent lets
            // OnPostResume see the new path extra instead of the original launch data.
            Intent = intent;
        }

        protected override void OnPostResume()
        {
            // The resume flag is true only while base.OnPostResume runs, so code reached during
            // that call can tell a resume is in progress.
            ResumeState.Set(true);

            base.OnPostResume();

            ResumeState.Set(false);

            var extras = this.Intent.Extras;
            if (extras != null)
            {
                // This key matches the one LaunchFileActivity uses to store the file path.
                string commandArg = this.Intent.Extras.GetString(StringResources.Lookup(24034));
                if (!String.IsNullOrEmpty(commandArg))
                {
                    StartDocument.Open(commandArg);
                }
                // The extra is removed even when empty, so a later resume does not open the same
                // document again.
                this.Intent.RemoveExtra(StringResources.Lookup(24034));
            }

            Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            // Popups get the back press first, and base.OnBackPressed runs only if the popup
            // library invokes the callback.
            Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }

        /// <summary>
        /// Lets the window draw the system bar background and restores the status bar color and its default icon appearance.
        /// </summary>
        private void FixView()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                Window.SetStatusBarColor(new global::Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorPrimaryDark)));

                // Status bar visibility is reset only on Marshmallow and later.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    Window.DecorView.SystemUiVisibility = StatusBarVisibility.Visible;
                }
            }
        }
    }
}
