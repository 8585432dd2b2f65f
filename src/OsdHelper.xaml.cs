/*
 * Shows a square on-screen indicator near the bottom centre of the primary screen for one device
 * state change, such as the camera, screen privacy, touchpad, Windows key or microphone. The
 * window takes its native handle and OSD style once it has loaded, then hides itself. Each
 * ShowOnDisplay call switches to the UI thread, sizes and places the window, shows only the image
 * named after the requested OSD value, and starts a hold animation. When the hold finishes, blur
 * is turned off and a fade-out runs, and when the fade ends the window hides again.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Utility;

namespace TordeVik
{
    using SystemControl = System.Windows.Forms.Control;

    /// <summary>
    /// Interaction logic for OsdHelper.xaml
    /// </summary>
    public partial class OsdHelper : Window
    {
        /// <summary>
        /// Set to the most recently constructed window, so a second construction replaces the
        /// first.
        /// </summary>
        public static OsdHelper SingleInstance { get; set; }
        /// <summary>
        /// Zero until the Loaded handler runs, and ShowOnDisplay passes it to every native window
        /// call.
        /// </summary>
        public IntPtr WindowHandle { get; private set; }

        private const double showTimeDefault = 2;   // seconds
        private const double fadeoutTimeDefault = 0.5;   // seconds

        private Storyboard storyboardShow = new Storyboard();
        private Storyboard storyboardFadeout = new Storyboard();

        public OsdHelper()
        {
            InitializeComponent();
            DataContext = this;
            SingleInstance = this;

            Loaded += OsdHelper_Loaded;
            LogHelper.WriteLog(LogHelper.LogType.INFO, "New OsdHelper");
        }

        private void OsdHelper_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;

            WindowHelper.SetAsOsdStyle(WindowHandle);

            // close and hide the window exactly when load finished,
            // !!! without which will cause first showing delay
            Hide();

            LogHelper.WriteLog(LogHelper.LogType.INFO, "OsdHelper_Loaded finished");
        }

        /// <summary>
        /// Rebuilds both storyboards on each call with fresh animations and Completed handlers.
        /// Clearing the children first keeps animations from earlier calls out of the storyboards.
        /// The show animation keeps Opacity at 1.0 for showTime seconds, which makes it a timer,
        /// and the fade-out takes Opacity from 1.0 to 0.0.
        /// </summary>
        private void SetupAnimation(double showTime = showTimeDefault, double fadeoutTime = fadeoutTimeDefault)
        {
            storyboardShow.Children.Clear();
            storyboardFadeout.Children.Clear();

            DoubleAnimation animationShow = 
                new DoubleAnimation() 
                {
                    From = 1.0,
                    To = 1.0,
                    Duration = new Duration(TimeSpan.FromSeconds(showTime))
                };
            animationShow.Completed += MyImageAnimationDealy_Completed;
            Storyboard.SetTargetName(animationShow, mainGrid.Name);
            Storyboard.SetTargetProperty(animationShow, new PropertyPath("Opacity"));
            storyboardShow.Children.Add(animationShow);

            DoubleAnimation animationFadeout =
                new DoubleAnimation()
                {
                    From = 1.0,
                    To = 0.0,
                    Duration = new Duration(TimeSpan.FromSeconds(fadeoutTime))
                };
            animationFadeout.Completed += MyImageAnimationFadeout_Completed;
            Storyboard.SetTargetName(animationFadeout, mainGrid.Name);
            Storyboard.SetTargetProperty(animationFadeout, new PropertyPath("Opacity"));
            storyboardFadeout.Children.Add(animationFadeout);
        }

        public void ShowOnDisplay(OSD showOsd)
        {
            try
            {
                // Invoke runs synchronously on the UI thread, so any exception thrown inside
                // reaches the catch below and is logged.
                Dispatcher.Invoke(() =>
                {
                    // set left-buttom position
                    System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
                    // With no primary screen the method returns without showing anything.
                    if (primaryScreen == null)
                        return;

                    WindowHelper.SetAsOsdStyle(WindowHandle);
                    WindowHelper.ShowWindow(WindowHandle, WindowHelper.WindowShowStyle.ShowNormal);

                    int size;
                    if (primaryScreen.Bounds.Width > primaryScreen.Bounds.Height)
                    {
                        // Integer arithmetic truncates, e.g. a 1920x1080 landscape screen gives
                        // 1080*122/540 = 244 pixels square.
                        size = primaryScreen.Bounds.Height * 122 / 540;
                    }
                    else
                    {
                        // In portrait the narrower width is scaled instead, e.g. 1080*122/960 =
                        // 137 pixels for a 1080x1920 screen.
                        size = primaryScreen.Bounds.Width * 122 / 960;
                    }

                    // The window is centred horizontally, and its bottom edge sits a tenth of the
                    // screen height above the screen bottom. For a 1920x1080 screen at the origin:
                    // left = 960-122 = 838, top = 1080-244-108 = 728.
                    int left = (primaryScreen.Bounds.Left + primaryScreen.Bounds.Right) / 2 - size / 2;
                    int top = primaryScreen.Bounds.Bottom - size - primaryScreen.Bounds.Height / 10;

                    WindowHelper.MoveWindow(WindowHandle, left, top, size, size, true);

                    // hide all hidden grid
                    PrivacyCameraOn.Visibility = Visibility.Hidden;
                    PrivacyCameraOff.Visibility = Visibility.Hidden;
                    PrivacyScreenOn.Visibility = Visibility.Hidden;
                    PrivacyScreenOff.Visibility = Visibility.Hidden;
                    TouchpadOn.Visibility = Visibility.Hidden;
                    TouchpadOff.Visibility = Visibility.Hidden;
                    WinLock.Visibility = Visibility.Hidden;
                    WinUnlock.Visibility = Visibility.Hidden;
                    MicMute.Visibility = Visibility.Hidden;
                    MicUnmute.Visibility = Visibility.Hidden;

                    // The lookup relies on a XAML element named exactly like the OSD enum value;
                    // with no such element, nothing is shown.
                    System.Windows.Controls.Image showImage =  (System.Windows.Controls.Image)this.FindName(showOsd.ToString());
                    if (showImage == null)
                        return;

                    showImage.Visibility = Visibility.Visible;

                    WindowHelper.EnableBlur(WindowHandle);
                    // Stopping both storyboards first means a new request during the hold or fade
                    // restarts the full timing, instead of letting an older fade hide the new
                    // image.
                    storyboardShow.Stop(mainGrid);
                    storyboardFadeout.Stop(mainGrid);
                    SetupAnimation();
                    // Begin with isControllable set to true lets the Stop(mainGrid) calls above
                    // control this storyboard on a later request.
                    storyboardShow.Begin(mainGrid, true);

                    Show();
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.ERROR, string.Format("OsdHelper.ShowOnDisplay with ex:{0}", ex));
            }
        }

        /// <summary>
        /// Runs when the hold ends and hands over to the fade-out, turning blur off before the
        /// opacity starts to drop.
        /// </summary>
        private void MyImageAnimationDealy_Completed(object sender, EventArgs e)
        {
            storyboardShow.Stop();
            WindowHelper.DisableBlur(WindowHandle);
            storyboardFadeout.Begin(mainGrid, true);
        }

        /// <summary>
        /// Hides the window once it has fully faded, leaving it ready for the next ShowOnDisplay
        /// call.
        /// </summary>
        private void MyImageAnimationFadeout_Completed(object sender, EventArgs e)
        {
            storyboardFadeout.Stop();
            Hide();
        }
    }
}
