/*
 * Maps each supported hub app to its package family name and Microsoft Store page URI, then
 * checks, launches or opens the store page for a chosen app. A static constructor fills the shared
 * table once, before any method runs, and all three public methods look up the same entry by enum
 * value. Each lookup unboxes the stored struct, so every enum member needs a table entry.
 */
using System.Collections;
using System.Diagnostics;
using System.Threading.Tasks;
using UwpLauncher;

namespace TordeVik
{
    public static class AppCenter
    {
        public enum HubAppNames
        {
            HpCommandCenter,
            MyHP,
            OmenGamingHub,
            Parthenon
        }

        private struct HubApp
        {
            public string PackageFamilyName;
            public string StorePageUri;
        }

        /// <summary>
        /// Keyed by HubAppNames and holding boxed HubApp values. It is written only in the static
        /// constructor and only read afterwards.
        /// </summary>
        private static readonly Hashtable HubApps;

        static AppCenter()
        {
            // https://www.microsoft.com/store/apps/9p92n00qv14j
            HubApps = new Hashtable();
            // Hashtable.Add throws on a duplicate key, so each enum member can be added only once.
            HubApps.Add(
                HubAppNames.HpCommandCenter,
                new HubApp()
                {
                    PackageFamilyName = "AD2F1837.HPThermalControl",
                    StorePageUri = "ms-windows-store://pdp/?productid=9p92n00qv14j"
                }
            );
            // https://www.microsoft.com/store/apps/9n9phdt62w94
            HubApps.Add(
                HubAppNames.MyHP,
                new HubApp()
                {
                    PackageFamilyName = "AD2F1837.myHP",
                    StorePageUri = "ms-windows-store://pdp/?productid=9n9phdt62w94"
                }
            );
            // https://www.microsoft.com/store/productId/9NQDW009T0T5
            HubApps.Add(
                HubAppNames.OmenGamingHub,
                new HubApp()
                {
                    PackageFamilyName = "AD2F1837.OMENCommandCenter",
                    StorePageUri = "ms-windows-store://pdp/?productid=9NQDW009T0T5"
                }
            );
            // https://www.microsoft.com/store/apps/9n369twx48x4
            HubApps.Add(
                HubAppNames.Parthenon,
                new HubApp()
                {
                    PackageFamilyName = "AD2F1837.HPPalette",
                    StorePageUri = "ms-windows-store://pdp/?productid=9N369TWX48X4"
                }
            );
        }

        public static bool IsAppInstalled(HubAppNames hubAppNames)
        {
            // If an enum member had no entry, the indexer would return null and this unboxing cast
            // would throw.
            return CommonHelper.IsInstalled(((HubApp)HubApps[hubAppNames]).PackageFamilyName);
        }

        public static void Launch(HubAppNames hubAppNames)
        {
            // The launch runs on a thread-pool task, so this method returns at once without
            // waiting for the app to start.
            Task.Run(() =>
            {
                CommonHelper.Launch(((HubApp)HubApps[hubAppNames]).PackageFamilyName);
            });
        }

        public static void OpenStore(HubAppNames hubAppNames)
        {
            // Hands the ms-windows-store URI to Process.Start, which opens the app's product page
            // rather than the app itself.
            Process.Start(((HubApp)HubApps[hubAppNames]).StorePageUri);
        }
    }
}
