/*
 * Runs as an invisible, non-activating form that, at load, reads a status byte with a WMI command
 * and, when it is 254 or 255, registers for shell hook messages and may schedule a one-time logon
 * toast. WndProc receives window activation and destruction events. Each activation stamps
 * lastAppActiveTime and passes the window to CheckCameraApp on the thread pool, which waits and
 * then continues only if no newer activation replaced the stamp. When the window belongs to a
 * listed camera executable and the status reads 255, the handle is recorded and an on-screen
 * display is shown, once per window until the shell reports it destroyed.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TordeVik.Consts;
using Utility;
using Windows.UI.Notifications;

namespace TordeVik
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Compared with List.Contains, so matching is exact and case-sensitive against the process
        /// name returned for the active window.
        /// </summary>
        private static List<string> ExeNameToCheckPrivacyCamera = new List<string>()
        {
            "WindowsCamera.exe"
        };

        /// <summary>
        /// Compared exactly with the base board product string in IsShowPrivacyCameraNotification;
        /// only a match allows the logon toast.
        /// </summary>
        private static List<string> PrivacyCameraNotificationSsidWhitelist = new List<string>()
        {
            // J1〜J6
            "8514", "8515", "8516", "8517", "8518", "8519",
            // K1
            "863E", "863F",
            // K1S-第11代智能英特尔酷睿i7和迅驰EVO平台
            "85E2", "85E3",
            // K2
            "328E",
            //K3
            "8649",
            // M3
            "86AD", "86AE",
            // N1/N2
            "86BB", "86BC", "86BE", "874C", "874B",
            // N3
            "87FB", "87FC",
            // O1
            "85DE", "85F9",
            // Q1
            "85E6", "85E7",
            // Q2R2/Q2S
            "86B1", "86B2",
            // R1
            "85DD", "85F8",
            // R2R1A
            "87A9",
            // S1
            "85E5",
            // S2
            "328D",
            // T1
            "86AF", "86B0",
            // U1A/U1B
            "8688", "8689",
            // U4
            "86F9", "86FA",
            // U5
            "8709", "870A",
            // X1
            "87BA",
            // X2
            "86E5", "86E6", "86E7", "86E8",
            "8811", "8812",
        };

        /// <summary>
        /// Set in PrivacyCameraNotificationSetup from RegisterWindowMessage("SHELLHOOK"); WndProc
        /// compares incoming message ids with it.
        /// </summary>
        private int shellHookMessage;

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int RegisterWindowMessage([MarshalAs(UnmanagedType.LPStr)] string lpString);

        [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int RegisterShellHookWindow(IntPtr hWnd);

        /// <summary>
        /// Timestamp of the most recent activation; each CheckCameraApp call holds its own copy and
        /// drops out if this has moved on.
        /// </summary>
        private string lastAppActiveTime = string.Empty;
        /// <summary>
        /// Handles that already got the camera-off display; added in CheckCameraApp and removed on
        /// HSHELL_WINDOWDESTROYED, so each open window is shown it at most once.
        /// </summary>
        private static List<IntPtr> WindowsShowedPrivacyCameraOff = new List<IntPtr>();

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only closes started by the user are cancelled, so the form stays alive; other close
        /// reasons such as shutdown go through.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                WindowHelper.SetAsToolAndNoActiveWindow(this.Handle); // 必须设置继续响应快捷键, 防止CapsLED led状态改变

                // Off-screen coordinates together with zero opacity, minimizing and Hide keep the
                // form out of sight while its handle, already created above, still receives
                // messages in WndProc.
                Left = 30000;
                Top = 30000; // 移动到看不见的地方

                Opacity = 0;
                Console.WriteLine($"Form1 location ({Left},{Top}), Opacity:{Opacity}");
                this.WindowState = FormWindowState.Minimized;
                Hide();

                // Runs after Handle has been created, which RegisterShellHookWindow inside the
                // setup needs; any exception here is swallowed so loading never fails.
                PrivacyCameraNotificationSetup();
            }
            catch { }
        }

        /// <summary>
        /// Status bytes other than 254 or 255, a result without returnBytes, or an exception leave
        /// the shell hook unregistered, so WndProc never sees shell events.
        /// </summary>
        private void PrivacyCameraNotificationSetup()
        {
            try
            {
                JObject WmiResult = TordeVik.ExecuteWmiCommand(HPsystemEventUtilityConsts.ReadBiosCommand, 77, 0, null, 4);
                if (WmiResult["returnBytes"] != null)
                {
                    byte[] returnBytes = WmiResult["returnBytes"].ToObject<byte[]>();
                    if (returnBytes[0] == 254 ||
                        returnBytes[0] == 255)
                    {
                        LogHelper.WriteLog(LogHelper.LogType.INFO, $"Supported privacy camera (status is {returnBytes[0]}), start shell hook");
                        // Once registered, the shell sends this message to the window with the
                        // event code in WParam and the affected window handle in LParam.
                        shellHookMessage = RegisterWindowMessage("SHELLHOOK");
                        RegisterShellHookWindow(this.Handle);

                        if (IsShowPrivacyCameraNotification())
                        {
                            ShowPrivacyCameraLogonToast();
                        }
                    }
                }

            }
            catch (Exception ex) { Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.ERROR, "PrivacyCameraNotificationSetup with exception " + ex); }
        }

        /// <summary>
        /// Returns true only when the toast setting is on and the board value is in the whitelist;
        /// an exception is logged and yields false.
        /// </summary>
        private bool IsShowPrivacyCameraNotification()
        {
            try
            {
                if (!HpseuCommon.RegSetting.IsShowPrivacyCameraLogonToast)
                {
                    return false;
                }

                LogHelper.WriteLog(LogHelper.LogType.INFO, "SSID is " + HpseuCommon.HpSystemInfoWin32.BaseBoardProduct);
                if (PrivacyCameraNotificationSsidWhitelist.Contains(HpseuCommon.HpSystemInfoWin32.BaseBoardProduct))
                {
                    return true;
                }
            }
            catch (Exception ex) { Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.ERROR, "IsShowPrivacyCameraNotification with exception " + ex); }

            return false;
        }

        private void ShowPrivacyCameraLogonToast()
        {
            if (!HpseuCommon.RegSetting.IsShowPrivacyCameraLogonToast)
            {
                return;
            }

            // A background thread keeps Form1_Load from blocking and does not keep the process
            // alive on exit; after 20 seconds the status is read again, so the toast reflects the
            // status at that time and appears only for 255.
            new Thread(() =>
            {
                Thread.Sleep(20000);

                try
                {
                    JObject WmiResult = TordeVik.ExecuteWmiCommand(HPsystemEventUtilityConsts.ReadBiosCommand, 77, 0, null, 4);
                    byte[] returnBytes = WmiResult["returnBytes"].ToObject<byte[]>();
                    LogHelper.WriteLog(LogHelper.LogType.INFO, "ShowPrivacyCameraLogonToast for status " + returnBytes[0].ToString());

                    if (returnBytes[0] == 255)
                    {
                        // Each button carries a launch argument string that
                        // PrivacyCameraLogonToastCallback_Activated compares to decide what to do.
                        ToastHelper.ShowToast(
                        title: Properties.Resources.Text_CameraIsOff,
                        text: Properties.Resources.Text_MessageForCameraOff,
                        buttonContent: null,
                        heroImage: System.IO.Path.GetFullPath("images\\PRIVACY_CAMERA_TOAST_OFF.png"),
                        launchArg: Utility.SysInfoExLaunchArgs.Toast_DoNothing,
                        toastTagName: Utility.ToastTags.Camera,
                        doingActivatedCallbackAutoAfterButtonClicked: true,
                        buttons: new ToastButton[]
                        {
                    new ToastButton(content: Properties.Resources.Text_DoNotRemindMeAgain, arguments: Utility.SysInfoExLaunchArgs.Toast_PrivacyCameraLogonToastDoNotRemindMeAgain.ToString()),
                    new ToastButton(content: Properties.Resources.Text_Dismiss, arguments: Utility.SysInfoExLaunchArgs.Toast_Dismiss.ToString())
                        },
                        callbackActivated: PrivacyCameraLogonToastCallback_Activated,
                        callbackDismissed: PrivacyCameraLogonToastCallback_Dismissed);
                    }
                }
                catch (Exception ex) { Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, "ShowPrivacyCameraLogonToast with exception: " + ex); }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Only logs; dismissing leaves the toast setting unchanged, so the toast can appear again
        /// on a later start.
        /// </summary>
        private void PrivacyCameraLogonToastCallback_Dismissed(ToastNotification sender, ToastDismissedEventArgs args)
        {
            try
            {
                LogHelper.WriteLog(LogHelper.LogType.INFO, "PrivacyCameraLogonToastCallback_Dismissed");
            }
            catch (Exception ex) { Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, "PrivacyCameraLogonToastCallback_Dismissed with exception: " + ex); }
        }

        private void PrivacyCameraLogonToastCallback_Activated(ToastNotification sender, object args)
        {
            try
            {
                // Arguments holds the string given to the clicked button; a null args throws and
                // is caught below.
                string arg = (args as ToastActivatedEventArgs).Arguments;
                LogHelper.WriteLog(LogHelper.LogType.INFO, "PrivacyCameraLogonToastCallback_Activated by button '" + arg + "'");
                ToastNotificationManager.CreateToastNotifier().Hide(sender);

                // Clearing this setting makes both IsShowPrivacyCameraNotification and
                // ShowPrivacyCameraLogonToast stop the toast on later runs.
                if (arg == Utility.SysInfoExLaunchArgs.Toast_PrivacyCameraLogonToastDoNotRemindMeAgain.ToString())
                {
                    HpseuCommon.RegSetting.IsShowPrivacyCameraLogonToast = false;
                }
            }
            catch (Exception ex) { Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, "PrivacyCameraLogonToastCallback_Activated with exception: " + ex); }
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == shellHookMessage)
                {
                    // The event code arrives in WParam and the window it concerns in LParam.
                    ShellHook.ShellEvents ShellEvent = (ShellHook.ShellEvents)(int)m.WParam;

                    IntPtr windowHandle = m.LParam;

                    if (ShellEvent == ShellHook.ShellEvents.HSHELL_WINDOWACTIVATED ||
                        ShellEvent == ShellHook.ShellEvents.HSHELL_RUDEAPPACTIVATED)
                    {
                        lock (lastAppActiveTime)
                        {
                            // Example: activations at 10:00:00.0000 and 10:00:01.0000 each start a
                            // check; two seconds later the first sees the stamp changed and exits,
                            // so only the later window is examined.
                            string activeTime = lastAppActiveTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff");
                            Task.Run(() => { CheckCameraApp(windowHandle, activeTime); });
                        }
                    }
                    else if (ShellEvent == ShellHook.ShellEvents.HSHELL_WINDOWDESTROYED &&
                        WindowsShowedPrivacyCameraOff.Contains(windowHandle))
                    {
                        lock (WindowsShowedPrivacyCameraOff)
                        {
                            WindowsShowedPrivacyCameraOff.Remove(windowHandle);
                        }
                    }
                }
            }
            catch { }
            // Called for every message, including handled shell messages and after swallowed
            // exceptions, so default form processing still happens.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Runs on the thread pool; the two-second wait lets rapid window switches settle so only
        /// the last activation, matched through dateTime, goes on.
        /// </summary>
        private void CheckCameraApp(IntPtr windowHandle, string dateTime)
        {
            try
            {
                Thread.Sleep(2000);
                if (dateTime == lastAppActiveTime)
                {
                    string exeName = WindowHelper.GetWindowExeName(windowHandle);
                    if (exeName.Equals(@"ApplicationFrameHost.exe", StringComparison.InvariantCultureIgnoreCase)) // could be in multi process for UWP
                    {
                        // Gives the hosting process extra time before the executable name is read
                        // a second time below.
                        Thread.Sleep(1500);
                    }

                    exeName = WindowHelper.GetWindowExeName(windowHandle);
                    Console.WriteLine("Active from '" + exeName + "'");
                    // Skips windows already recorded, so staying in or returning to the same
                    // camera window does not show the display again.
                    if (ExeNameToCheckPrivacyCamera.Contains(exeName) &&
                        !WindowsShowedPrivacyCameraOff.Contains(windowHandle))
                    {
                        JObject WmiResult = TordeVik.ExecuteWmiCommand(HPsystemEventUtilityConsts.ReadBiosCommand, 77, 0, null, 4);
                        byte[] returnBytes = WmiResult["returnBytes"].ToObject<byte[]>();

                        // Only execute when status is 255 to avoid "im use" issue in the imaging driver
                        if (returnBytes[0] == 255)
                        {
                            // The handle is recorded before the display is shown, so a later
                            // activation of the same window is skipped even if showing fails.
                            lock (WindowsShowedPrivacyCameraOff)
                            {
                                WindowsShowedPrivacyCameraOff.Add(windowHandle);
                            }

                            OsdHelper.SingleInstance.ShowOnDisplay(OSD.PrivacyCameraOff);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
