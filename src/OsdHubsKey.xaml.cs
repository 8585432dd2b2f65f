/*
 * A full-screen overlay window that offers four apps to launch or install, and lets the user tick
 * which ones a long press of a hotkey should start. ShowOnDisplay is the entry point: it loads the
 * ticked flags from HpseuCommon.RegSetting into the local IsAppNCheched properties, checks which
 * apps are installed, then either launches the ticked apps directly or shows the overlay in one of
 * the OsdHubsKeyModes. Toggles change only the local flags, and IsModified tracks whether they
 * differ from RegSetting. Dismissing the window writes the flags back when they differ, then shows
 * a reminder that fades out, or hides the window at once when nothing changed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TordeVik
{
    /// <summary>
    /// Interaction logic for OsdHubsKey.xaml
    /// </summary>
    public partial class OsdHubsKey : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's property name, so each setter can call
        /// this with no argument. Every setter below raises the event even when the new value
        /// equals the old one.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private OsdHubsKeyModes _OsdHubsKeyMode = OsdHubsKeyModes.Default;
        public OsdHubsKeyModes OsdHubsKeyMode
        {
            get { return _OsdHubsKeyMode; }

            set
            {
                _OsdHubsKeyMode = value;
                RaisePropertyChanged();
            }
        }
        private int _AppIconWidth = 147;
        public int AppIconWidth
        {
            get { return _AppIconWidth; }

            set
            {
                _AppIconWidth = value;
                RaisePropertyChanged();
            }
        }
        private bool _IsApp1Installed = false;
        public bool IsApp1Installed
        {
            get { return _IsApp1Installed; }

            set
            {
                _IsApp1Installed = value;
                RaisePropertyChanged();
            }
        }
        private bool _IsApp2Installed = false;
        public bool IsApp2Installed
        {
            get { return _IsApp2Installed; }

            set
            {
                _IsApp2Installed = value;
                RaisePropertyChanged();
            }
        }
        private bool _IsApp3Installed = false;
        public bool IsApp3Installed
        {
            get { return _IsApp3Installed; }

            set
            {
                _IsApp3Installed = value;
                RaisePropertyChanged();
            }
        }
        private bool _IsApp4Installed = false;
        public bool IsApp4Installed
        {
            get { return _IsApp4Installed; }

            set
            {
                _IsApp4Installed = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Each of the four ticked setters recomputes IsModified against the stored RegSetting
        /// values, so the view shows unsaved changes as soon as any toggle happens.
        /// </summary>
        private bool _IsApp1Cheched = false;
        public bool IsApp1Cheched
        {
            get { return _IsApp1Cheched; }

            set
            {
                _IsApp1Cheched = value;
                RaisePropertyChanged();
                IsModified = IsAppCheckedDiffWithReg();
            }
        }
        private bool _IsApp2Cheched = false;
        public bool IsApp2Cheched
        {
            get { return _IsApp2Cheched; }

            set
            {
                _IsApp2Cheched = value;
                RaisePropertyChanged();
                IsModified = IsAppCheckedDiffWithReg();
            }
        }
        private bool _IsApp3Cheched = false;
        public bool IsApp3Cheched
        {
            get { return _IsApp3Cheched; }

            set
            {
                _IsApp3Cheched = value;
                RaisePropertyChanged();
                IsModified = IsAppCheckedDiffWithReg();
            }
        }
        private bool _IsApp4Cheched = false;
        public bool IsApp4Cheched
        {
            get { return _IsApp4Cheched; }

            set
            {
                _IsApp4Cheched = value;
                RaisePropertyChanged();
                IsModified = IsAppCheckedDiffWithReg();
            }
        }
        private bool _IsModified = false;
        public bool IsModified
        {
            get { return _IsModified; }

            set
            {
                _IsModified = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Holds whichever instance was constructed most recently.
        /// </summary>
        public static OsdHubsKey SingleInstance { get; set; }
        /// <summary>
        /// Stays zero until OsdHubsKey_Loaded runs, because the native handle only exists once the
        /// window has been created.
        /// </summary>
        public IntPtr WindowHandle { get; private set; }
        /// <summary>
        /// Built once in OsdHubsKey_Loaded, then started and stopped against ScreenGrid by
        /// DismissMenu and ShowOnDisplay.
        /// </summary>
        private readonly Storyboard storyboardFadeout = new Storyboard();

        /// <summary>
        /// OsdHubsKey
        /// </summary>
        public OsdHubsKey()
        {
            InitializeComponent();

            // The window is its own binding source, so the XAML binds straight to the properties
            // above.
            DataContext = this;
            SingleInstance = this;

            Loaded += OsdHubsKey_Loaded;
            Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, "New OsdHubsKey");
        }

        private void OsdHubsKey_Loaded(object sender, RoutedEventArgs e)
        {
            // The window starts with zero opacity and is hidden at the end of this handler, so
            // nothing is visible until ShowOnDisplay is called.
            WindowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            Utility.WindowHelper.SetAsToolAndNoActiveWindow(WindowHandle);
            Opacity = 0;

            // Global key-up events arrive here even though the window is set not to take
            // activation.
            TordeVik.keyboardListener.KeyUp += KeyboardListener_KeyUp;

            try
            {
                // The resource text holds a %HotkeyIcon% placeholder. It is replaced by a single %
                // and split there, so the XAML can place an icon between the two halves. For
                // example, "Hold %HotkeyIcon% to launch" gives "Hold" and "to launch" after
                // trimming. Any other % in the text gives more than two parts, and both text
                // blocks are then left as they are.
                string reminderText = Properties.Resources.Text_LongPressToLaunchApps;
                if (reminderText.Contains(@"%HotkeyIcon%"))
                {
                    string[] parts = reminderText.Replace(@"%HotkeyIcon%", @"%").Split('%');
                    if (parts.Length == 2)
                    {
                        tbReminderPart1.Text = parts[0].Trim();
                        tbReminderPart2.Text = parts[1].Trim();
                    }
                    
                }
            }
            catch
            {
                // do nothing
            }

            // The animation lowers ScreenGrid opacity by 2 per second, from 10 to 0 over 5
            // seconds. It only drops below 1 at the 4.5 second mark, so the reminder stays fully
            // shown for most of the run and fades in the last half second.
            var da = new DoubleAnimation()
            {
                From = 10,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(5)),
            };
            // When the fade completes, the whole window is made transparent and hidden. The
            // animation itself only touches ScreenGrid.
            da.Completed += delegate (object x, EventArgs y)
            {
                Opacity = 0;
                Hide();
            };
            Storyboard.SetTargetName(da, ScreenGrid.Name);
            Storyboard.SetTargetProperty(da, new PropertyPath("Opacity"));
            storyboardFadeout.Children.Add(da);

            Hide();
            Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, "OsdHubsKey_Loaded finished");
        }

        private void KeyboardListener_KeyUp(object sender, Utility.RawKeyEventArgs args)
        {
            // Escape is ignored while the window is hidden.
            if (Visibility == System.Windows.Visibility.Visible && args.VKCode == (int)System.Windows.Forms.Keys.Escape)
            {
                DismissMenu();
            }
        }
        /// <summary>
        /// With unsaved toggles, the choice is saved and the Reminder view plays the fade. Begin is
        /// called with isControllable true and ScreenGrid as the containing object, which lets
        /// ShowOnDisplay stop it later. With no changes, the window is hidden straight away.
        /// </summary>
        private void DismissMenu()
        {
            if (IsModified)
            {
                SaveAppStateFromLocalToReg();
                OsdHubsKeyMode = OsdHubsKeyModes.Reminder;
                storyboardFadeout.Begin(ScreenGrid, true);
            }
            else
            {
                Opacity = 0;
                Hide();
            }
            
        }
        public void ShowOnDisplay(bool isLongPressed = false)
        {
            try
            {
                // Dispatcher.Invoke runs this body on the window's UI thread, so callers on
                // another thread can use the method. Exceptions thrown inside are passed back to
                // the caller and logged by the catch below.
                Dispatcher.Invoke(new Action(() =>
                {
                    // A call while the menu is already showing closes it instead, so a second
                    // press works as a toggle. While the Reminder is fading, the call falls
                    // through and shows the overlay again.
                    if(Opacity != 0 && OsdHubsKeyMode != OsdHubsKeyModes.Reminder)
                    {
                        DismissMenu();
                        return;
                    }
                    // Flags are reloaded first, then LoadAppInstalled clears the flags of apps
                    // that are not installed. The RegSetting checks below therefore only count
                    // installed apps.
                    LoadAppCheckedFromRegToLocal();
                    LoadAppInstalled();

                    // On a long press with at least one app ticked, those apps are launched and no
                    // overlay is shown. With none ticked, the full Default view is shown so the
                    // user can choose. A short press shows the compact SmallView when something is
                    // ticked.
                    if (isLongPressed)
                    {
                        if(HpseuCommon.RegSetting.IsHubsKeyApp1Checked ||
                        HpseuCommon.RegSetting.IsHubsKeyApp2Checked ||
                        HpseuCommon.RegSetting.IsHubsKeyApp3Checked ||
                        HpseuCommon.RegSetting.IsHubsKeyApp4Checked)
                        {
                            LaunchCheckedApps();
                            return;
                        }

                        OsdHubsKeyMode = OsdHubsKeyModes.Default;
                    }
                    else
                    {
                        if (HpseuCommon.RegSetting.IsHubsKeyApp1Checked ||
                        HpseuCommon.RegSetting.IsHubsKeyApp2Checked ||
                        HpseuCommon.RegSetting.IsHubsKeyApp3Checked ||
                        HpseuCommon.RegSetting.IsHubsKeyApp4Checked)
                        {
                            OsdHubsKeyMode = OsdHubsKeyModes.SmallView;
                        }
                        else
                        {
                            OsdHubsKeyMode = OsdHubsKeyModes.Default;
                        }
                    }
                    

                    // The window is shown almost transparent, so it can be sized and moved before
                    // it becomes visible. Any running fade is stopped, or it would hide the window
                    // again once it completes.
                    Opacity = 0.01;
                    Show();
                    storyboardFadeout.Stop(ScreenGrid);
                    System.Windows.Forms.Screen pScreen = System.Windows.Forms.Screen.PrimaryScreen;
                    if (pScreen == null)
                        return;

                    // The longer screen side is normalised to 1920 units and then divided by 1.25.
                    // The shorter side keeps the screen's aspect ratio. For a 2560x1440 screen,
                    // scale is 1.333, giving a grid of 1536x864. For a portrait 1080x1920 screen,
                    // scale is 1, giving 864x1536.
                    const double zoomFactor = 1.25;
                    if (pScreen.Bounds.Width > pScreen.Bounds.Height)
                    {
                        var scale = Convert.ToDouble(pScreen.Bounds.Width) / 1920;
                        ScreenGrid.Width = 1920 / zoomFactor;
                        ScreenGrid.Height = Convert.ToDouble(pScreen.Bounds.Height) / scale / zoomFactor;
                    }
                    else
                    {
                        var scale = Convert.ToDouble(pScreen.Bounds.Height) / 1920;
                        ScreenGrid.Width = Convert.ToDouble(pScreen.Bounds.Width) / scale / zoomFactor;
                        ScreenGrid.Height = 1920 / zoomFactor;
                    }

                    // The window is placed over the primary screen's full pixel bounds. The grid
                    // size above then fixes the layout's scale inside it.
                    Utility.WindowHelper.MoveWindow(WindowHandle, pScreen.Bounds.X, pScreen.Bounds.Y, pScreen.Bounds.Width, pScreen.Bounds.Height, true);
                    Opacity = 1;
                }));
            }
            catch (Exception ex)
            {
                Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.ERROR, $"OsdHubsKey.ShowOnDisplay with ex:{ex}");
            }
        }
        /// <summary>
        /// Setting each local flag recomputes IsModified. Once all four are copied, the comparison
        /// finds no difference, as long as RegSetting does not change in between.
        /// </summary>
        private void LoadAppCheckedFromRegToLocal()
        {
            IsApp1Cheched = HpseuCommon.RegSetting.IsHubsKeyApp1Checked;
            IsApp2Cheched = HpseuCommon.RegSetting.IsHubsKeyApp2Checked;
            IsApp3Cheched = HpseuCommon.RegSetting.IsHubsKeyApp3Checked;
            IsApp4Cheched = HpseuCommon.RegSetting.IsHubsKeyApp4Checked;
        }
        private void SaveAppStateFromLocalToReg()
        {
            HpseuCommon.RegSetting.IsHubsKeyApp1Checked = IsApp1Cheched;
            HpseuCommon.RegSetting.IsHubsKeyApp2Checked = IsApp2Cheched;
            HpseuCommon.RegSetting.IsHubsKeyApp3Checked = IsApp3Cheched;
            HpseuCommon.RegSetting.IsHubsKeyApp4Checked = IsApp4Cheched;
        }
        /// <summary>
        /// Returns true if any one of the four local flags differs from its stored RegSetting
        /// value.
        /// </summary>
        private bool IsAppCheckedDiffWithReg()
        {
            if (IsApp1Cheched == HpseuCommon.RegSetting.IsHubsKeyApp1Checked &&
                IsApp2Cheched == HpseuCommon.RegSetting.IsHubsKeyApp2Checked &&
                IsApp3Cheched == HpseuCommon.RegSetting.IsHubsKeyApp3Checked &&
                IsApp4Cheched == HpseuCommon.RegSetting.IsHubsKeyApp4Checked)
                return false;
            else
                return true;
        }
        /// <summary>
        /// The icon width is 147 when app 4 is installed and 180 otherwise.
        /// </summary>
        private void LoadAppInstalled()
        {
            IsApp1Installed = AppCenter.IsAppInstalled(AppCenter.HubAppNames.HpCommandCenter);
            IsApp2Installed = AppCenter.IsAppInstalled(AppCenter.HubAppNames.OmenGamingHub);
            IsApp3Installed = AppCenter.IsAppInstalled(AppCenter.HubAppNames.MyHP);
            IsApp4Installed = AppCenter.IsAppInstalled(AppCenter.HubAppNames.Parthenon);
            AppIconWidth = IsApp4Installed ? 147 : 180;

            // For an app that is not installed, the stored flag is cleared before the local one.
            // The local setter then compares against the already-cleared value and leaves
            // IsModified false. In the reverse order, IsModified would stay true with no real
            // change.
            if (!IsApp1Installed)
            {
                HpseuCommon.RegSetting.IsHubsKeyApp1Checked = false;
                IsApp1Cheched = false;
            }
            if (!IsApp2Installed)
            {
                HpseuCommon.RegSetting.IsHubsKeyApp2Checked = false;
                IsApp2Cheched = false;
            }
            if (!IsApp3Installed)
            {
                HpseuCommon.RegSetting.IsHubsKeyApp3Checked = false;
                IsApp3Cheched = false;
            }
            if (!IsApp4Installed)
            {
                HpseuCommon.RegSetting.IsHubsKeyApp4Checked = false;
                IsApp4Cheched = false;
            }

        }


        #region Event Handler
        /// <summary>
        /// A click on the transparent area around the menu dismisses it, which still saves any
        /// toggles.
        /// </summary>
        private void TransparentGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DismissMenu();
        }
        /// <summary>
        /// Each launch and store handler dismisses afterwards, so toggles made before the click are
        /// saved too.
        /// </summary>
        private void LaunchHpCommandCenter(object sender, MouseButtonEventArgs e)
        {
            AppCenter.Launch(AppCenter.HubAppNames.HpCommandCenter);
            DismissMenu();
        }

        private void LaunchOmenGamingHub(object sender, MouseButtonEventArgs e)
        {
            AppCenter.Launch(AppCenter.HubAppNames.OmenGamingHub);
            DismissMenu();
        }
        private void LaunchMyHP(object sender, MouseButtonEventArgs e)
        {
            AppCenter.Launch(AppCenter.HubAppNames.MyHP);
            DismissMenu();
        }
        private void LaunchParthenon(object sender, MouseButtonEventArgs e)
        {
            AppCenter.Launch(AppCenter.HubAppNames.Parthenon);
            DismissMenu();
        }


        private void DownloadHpCommandCenter(object sender, MouseButtonEventArgs e)
        {
            AppCenter.OpenStore(AppCenter.HubAppNames.HpCommandCenter);
            DismissMenu();
        }
        private void DownloadOmenGammingHub(object sender, MouseButtonEventArgs e)
        {
            AppCenter.OpenStore(AppCenter.HubAppNames.OmenGamingHub);
            DismissMenu();
        }
        private void DownloadMyHP(object sender, MouseButtonEventArgs e)
        {
            AppCenter.OpenStore(AppCenter.HubAppNames.MyHP);
            DismissMenu();
        }
        private void DownloadParthenon(object sender, MouseButtonEventArgs e)
        {
            AppCenter.OpenStore(AppCenter.HubAppNames.Parthenon);
            DismissMenu();
        }

        /// <summary>
        /// Switches the compact view to the full Default view without hiding the window.
        /// </summary>
        private void ShowDefaultMode(object sender, MouseButtonEventArgs e) => OsdHubsKeyMode = OsdHubsKeyModes.Default;
        /// <summary>
        /// The choice is saved before launching, because LaunchCheckedApps reads the stored
        /// RegSetting flags, not the local ones.
        /// </summary>
        private void ConfirmedModification(object sender, MouseButtonEventArgs e)
        {
            SaveAppStateFromLocalToReg();
            Opacity = 0;
            Hide();
            LaunchCheckedApps();
        }

        /// <summary>
        /// Launches every ticked app, in order from app 1 to app 4. When nothing is ticked, it does
        /// nothing.
        /// </summary>
        private void LaunchCheckedApps()
        {
            if (HpseuCommon.RegSetting.IsHubsKeyApp1Checked)
            {
                AppCenter.Launch(AppCenter.HubAppNames.HpCommandCenter);
            }
            if (HpseuCommon.RegSetting.IsHubsKeyApp2Checked)
            {
                AppCenter.Launch(AppCenter.HubAppNames.OmenGamingHub);
            }
            if (HpseuCommon.RegSetting.IsHubsKeyApp3Checked)
            {
                AppCenter.Launch(AppCenter.HubAppNames.MyHP);
            }
            if (HpseuCommon.RegSetting.IsHubsKeyApp4Checked)
            {
                AppCenter.Launch(AppCenter.HubAppNames.Parthenon);
            }
        }
        /// <summary>
        /// Toggles do nothing for an app that is not installed, so its ticked flag stays false as
        /// set by LoadAppInstalled.
        /// </summary>
        private void ToggleCheckedHpCommandCenter(object sender, MouseButtonEventArgs e)
        {
            if (IsApp1Installed)
            {
                IsApp1Cheched = !IsApp1Cheched;
            }
        }
        private void ToggleCheckedOmenGammingHub(object sender, MouseButtonEventArgs e)
        {
            if (IsApp2Installed)
            {
                IsApp2Cheched = !IsApp2Cheched;
            }
        }
        private void ToggleCheckedMyHp(object sender, MouseButtonEventArgs e)
        {
            if (IsApp3Installed)
            {
                IsApp3Cheched = !IsApp3Cheched;
            }
        }
        private void ToggleCheckedParthenon(object sender, MouseButtonEventArgs e)
        {
            if (IsApp4Installed)
            {
                IsApp4Cheched = !IsApp4Cheched;
            }
        }

        #endregion

        /// <summary>
        /// Unlike the other click handlers, this one leaves the menu open.
        /// </summary>
        private void LaunchPrivacySettings(object sender, MouseButtonEventArgs e)
        {
            HPAnalyticHelper.LaunchHpPrivacySettings();
        }
    }
}
