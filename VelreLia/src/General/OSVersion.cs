/*
 * Static helpers that describe the running operating system: a product name, a service pack
 * string, the version numbers, and whether a 32-bit process runs under WOW64. GetOSName combines
 * the platform and version from Environment.OSVersion, the product type and suite mask from
 * Win32.GetVersionEx, and the processor architecture from Win32.GetSystemInfo. For major version 6
 * it also uses the product code from Win32.GetProductInfo. The class keeps no state, so every call
 * queries the system again and the members can be called in any order. When the version query
 * fails, the string methods return an empty string and IsWoW64Environment returns false.
 */
using System;

namespace VelreLia.General
{
    // The Win32 Get Version via PInvoke does not provide access to discovery of OS name under certain 
    // circumstances e.g. Server2008 R2    

    public class OSVersion
    {
        /// <summary> 
        /// The function gets the operating system property and returns the "servicepack" details.
        /// </summary> 
        /// <returns>Returns servicepack information.</returns>
        public static string GetOSServicePack()
        {
            Win32.OSVERSIONINFOEX osVersion = new Win32.OSVERSIONINFOEX();
            // The size field has to be filled in before the structure goes to GetVersionEx,
            // because that call reads it to learn which structure layout it was given.
            osVersion.dwOSVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32.OSVERSIONINFOEX));
            if (!Win32.GetVersionEx(ref osVersion)) return "";
            // The leading space lets the result follow a name directly; for example, an
            // szCSDVersion of "Service Pack 1" gives " Service Pack 1", and an empty szCSDVersion
            // gives a single space rather than an empty string.
            return " " + osVersion.szCSDVersion;
        }

        /// <summary>
        /// Return operating system pretty name
        /// </summary>
        /// <returns>The operating system friendly name.</returns>
        /// <remarks>http://support.microsoft.com/kb/304283</remarks>
        public static string GetOSName()
        {
            // osInfo supplies the platform and the major, minor and build numbers that pick each
            // branch, while osVersionInfo supplies only wProductType and wSuiteMask.
            OperatingSystem osInfo = Environment.OSVersion;
            Win32.OSVERSIONINFOEX osVersionInfo = new Win32.OSVERSIONINFOEX(true);
            bool success = Win32.GetVersionEx(ref osVersionInfo);
            // A failed query returns an empty string before any name is chosen, so callers see ""
            // rather than a guess.
            if (!success) return "";
            // sysInfo stays all zero unless GetSystemInfo fills it, and only the 5.2 branch reads
            // its processor architecture.
            Win32.SYSTEM_INFO sysInfo = new Win32.SYSTEM_INFO();

            if (success) Win32.GetSystemInfo(ref sysInfo);

            // Each platform returns directly; only Win32NT looks further at the version and
            // edition fields.
            switch (osInfo.Platform)
            {
                // Platform is Windows 95, Windows 98, Windows 98 Second Edition, or Windows Me.
                case PlatformID.Win32Windows:
                    // Windows 9x versions are 4.x and are told apart by minor version: 0, 10 and
                    // 90; build 2222 of 4.10 is Windows 98 Second Edition.
                    switch (osInfo.Version.Minor)
                    {
                        case 0: return "Windows 95";
                        case 10:
                            if (osInfo.Version.Build == 2222)
                                return "Windows 98 Second Edition";
                            else
                                return "Windows 98";

                        case 90: return "Windows Me";
                        default: return "Unknown Pre-NT";
                    }

                // Platform is Windows NT 3.51, Windows NT 4.0, Windows 2000, or Windows XP.
                case PlatformID.Win32NT:
                    // The NT branch switches on the major version first, then refines the choice
                    // by minor version, product type and suite mask.
                    switch (osInfo.Version.Major)
                    {
                        case 3:
                            // Any product type other than VER_NT_WORKSTATION counts as a server
                            // here, so the name always ends in either Workstation or Server.
                            if (osVersionInfo.wProductType == Win32.VER_NT_WORKSTATION)
                                return "Windows NT 3.51 Workstation";
                            else
                                return "Windows NT 3.51 Server";
                        case 4:
                            if (osVersionInfo.wProductType == Win32.VER_NT_WORKSTATION)
                                return "Windows NT 4.0";
                            else
                                return "Windows NT 4.0 Server";
                        case 5:
                            if (osInfo.Version.Minor == 0) // if 5.0
                            {
                                // The tests run in order, so a suite mask carrying both the
                                // datacenter and the enterprise bits gives "Windows 2000
                                // Datacenter Server".
                                if (osVersionInfo.wProductType == Win32.VER_NT_WORKSTATION)
                                    return "Windows 2000 Professional";
                                else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_DATACENTER) == Win32.VER_SUITE_DATACENTER)
                                    return "Windows 2000 Datacenter Server";
                                else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_ENTERPRISE) == Win32.VER_SUITE_ENTERPRISE)
                                    return "Windows 2000 Advanced Server";
                                else
                                    return "Windows 2000 Server";
                            }
                            else if (osInfo.Version.Minor == 1) // if 5.1
                            {
                                // Only the personal suite bit separates Home from Professional;
                                // every other 5.1 system is reported as Professional.
                                if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_PERSONAL) == Win32.VER_SUITE_PERSONAL)
                                    return "Windows XP Home Edition";
                                else
                                    return "Windows XP Professional";
                            }
                            else if (osInfo.Version.Minor == 2) // if 5.2
                            {
                                // Version 5.2 builds a base name first and may then add an edition
                                // suffix below, unlike the other branches, which return at once.
                                string sOSName;
                                // A non-zero SM_SERVERR2 metric wins over the storage and home
                                // server bits. The x64 XP name needs both a workstation product
                                // type and an AMD64 processor.
                                if (Win32.GetSystemMetrics(Win32.SystemMetric.SM_SERVERR2) != 0)
                                    sOSName = "Windows Server 2003 R2";
                                else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_STORAGE_SERVER) == Win32.VER_SUITE_STORAGE_SERVER)
                                    sOSName = "Windows Storage Server 2003";
                                else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_WH_SERVER) == Win32.VER_SUITE_WH_SERVER)
                                    sOSName = "Windows Home Server";
                                else if (osVersionInfo.wProductType == Win32.VER_NT_WORKSTATION && sysInfo.wProcessorArchitecture == Win32.PROCESSOR_ARCHITECTURE_AMD64)
                                    sOSName = "Windows XP Professional x64 Edition";
                                else
                                    sOSName = "Windows Server 2003";

                                // Test for the server type.
                                if (osVersionInfo.wProductType != Win32.VER_NT_WORKSTATION)
                                {
                                    // The suffix depends on the processor architecture. On IA64
                                    // with neither the datacenter nor the enterprise bit, no
                                    // suffix is added. For example, base "Windows Server 2003 R2"
                                    // on AMD64 with the enterprise bit becomes "Windows Server
                                    // 2003 R2 Enterprise x64 Edition".
                                    if (sysInfo.wProcessorArchitecture == Win32.PROCESSOR_ARCHITECTURE_IA64)
                                    {
                                        if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_DATACENTER) == Win32.VER_SUITE_DATACENTER)
                                            sOSName += " Datacenter Edition for Itanium-based Systems";
                                        else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_ENTERPRISE) == Win32.VER_SUITE_ENTERPRISE)
                                            sOSName += " Enterprise Edition for Itanium-based Systems";
                                    }
                                    else if (sysInfo.wProcessorArchitecture == Win32.PROCESSOR_ARCHITECTURE_AMD64)
                                    {
                                        if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_DATACENTER) == Win32.VER_SUITE_DATACENTER)
                                            sOSName += " Datacenter x64 Edition";
                                        else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_ENTERPRISE) == Win32.VER_SUITE_ENTERPRISE)
                                            sOSName += " Enterprise x64 Edition";
                                        else
                                            sOSName += " Standard x64 Edition";
                                    }
                                    else
                                    {
                                        // On other architectures the compute cluster bit is tested
                                        // before the datacenter bit, and the blade suite bit gives
                                        // the " Web Edition" suffix.
                                        if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_COMPUTE_SERVER) == Win32.VER_SUITE_COMPUTE_SERVER)
                                            sOSName += " Compute Cluster Edition";
                                        else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_DATACENTER) == Win32.VER_SUITE_DATACENTER)
                                            sOSName += " Datacenter Edition";
                                        else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_ENTERPRISE) == Win32.VER_SUITE_ENTERPRISE)
                                            sOSName += " Enterprise Edition";
                                        else if ((osVersionInfo.wSuiteMask & Win32.VER_SUITE_BLADE) == Win32.VER_SUITE_BLADE)
                                            sOSName += " Web Edition";
                                        else
                                            sOSName += " Standard Edition";
                                    }
                                }
                                // Workstation systems skip the suffix block, so they return the
                                // base name as chosen above.
                                return sOSName;
                            }
                            // Reached for a 5.x minor version other than 0, 1 or 2.
                            return "Unknown NT-era";
                        // Version 6 chooses a base name from the minor version and product type,
                        // then appends an edition taken from the product code.
                        case 6:
                            string productName;

                            // Minor 0 gives the Vista or Server 2008 base, and minor 1 gives the
                            // Windows 7 or 2008 R2 base; any other minor keeps the "Unknown
                            // Longhorn" text as its base.
                            if (osInfo.Version.Minor == 0)
                            {
                                if (osVersionInfo.wProductType == Win32.VER_NT_WORKSTATION)
                                    productName = "Windows Vista";
                                else
                                    productName = "Windows Server 2008";
                            }
                            else if (osInfo.Version.Minor == 1)
                            {
                                if (osVersionInfo.wProductType == Win32.VER_NT_WORKSTATION)
                                    productName = "Windows 7";
                                else
                                    productName = "Windows 2008 R2";
                            }
                            else
                                productName = "Unknown Longhorn";

                            int productInfo;
                            // The two zeros are the service pack major and minor versions passed
                            // to GetProductInfo. The call's return value is not checked; only the
                            // out value is used.
                            Win32.GetProductInfo(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, 0, 0, out productInfo);
                            // Each listed code appends one suffix; for example, a 6.1 workstation
                            // with PRODUCT_ULTIMATE gives "Windows 7 Ultimate Edition". Codes not
                            // listed leave productName as the base name.
                            switch ((Win32.ProductInfo)productInfo)
                            {
                                case Win32.ProductInfo.PRODUCT_ULTIMATE:
                                    productName += " Ultimate Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_PROFESSIONAL:
                                    productName += " Professional";
                                    break;
                                case Win32.ProductInfo.PRODUCT_HOME_PREMIUM:
                                    productName += " Home Premium Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_HOME_BASIC:
                                    productName += " Home Basic Edition";
                                    break;
                                // The workstation enterprise code and the server enterprise code,
                                // handled below, both add the same " Enterprise Edition" text.
                                case Win32.ProductInfo.PRODUCT_ENTERPRISE:
                                    productName += " Enterprise Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_BUSINESS:
                                    productName += " Business Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_STARTER:
                                    productName += " Starter Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_CLUSTER_SERVER:
                                    productName += " Cluster Server Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_DATACENTER_SERVER:
                                    productName += " Datacenter Edition";
                                    break;
                                // The core installation codes add the same edition text as their
                                // full counterparts, plus "(core installation)".
                                case Win32.ProductInfo.PRODUCT_DATACENTER_SERVER_CORE:
                                    productName += " Datacenter Edition (core installation)";
                                    break;
                                case Win32.ProductInfo.PRODUCT_ENTERPRISE_SERVER:
                                    productName += " Enterprise Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_ENTERPRISE_SERVER_CORE:
                                    productName += " Enterprise Edition (core installation)";
                                    break;
                                case Win32.ProductInfo.PRODUCT_ENTERPRISE_SERVER_IA64:
                                    productName += " Enterprise Edition for Itanium-based Systems";
                                    break;
                                case Win32.ProductInfo.PRODUCT_SMALLBUSINESS_SERVER:
                                    productName += " Small Business Server";
                                    break;
                                case Win32.ProductInfo.PRODUCT_STANDARD_SERVER:
                                    productName += " Standard Edition";
                                    break;
                                case Win32.ProductInfo.PRODUCT_STANDARD_SERVER_CORE:
                                    productName += " Standard Edition (core installation)";
                                    break;
                                case Win32.ProductInfo.PRODUCT_WEB_SERVER:
                                    productName += " Web Server Edition";
                                    break;
                                // The two N codes fall through to a bare break, so like unlisted
                                // codes they add no suffix.
                                case Win32.ProductInfo.PRODUCT_HOME_BASIC_N:
                                case Win32.ProductInfo.PRODUCT_BUSINESS_N:
                                break;
                            }

                            // Every version 6 path reaches this return with at least a base name.
                            return productName;

                        // Any NT major version other than 3, 4, 5 or 6 gets this generic text.
                        default:
                            return "Unknown NT";
                    }

                // Platform is Windows CE.
                case PlatformID.WinCE:
                // Only the platform identifier is used for CE and the later cases; the version
                // fields are not consulted.
                return "Win CE";

                // Platform is Unix
                case PlatformID.Unix: return "UNIX";

                // Platform is MacOSX
                case PlatformID.MacOSX: return "MacOS";

                // Platform is XBox
                case PlatformID.Xbox: return "XBox";

                // Platform is not recognized
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Gets a <see cref="System.String"/> containing the OS version.
        /// </summary>
        public static string VersionString
        {
            // Version.ToString joins the defined components with dots; for example, 6.1 build 7601
            // revision 0 gives "6.1.7601.0".
            get { return Environment.OSVersion.Version.ToString(); }
        }

        /// <summary>
        /// Gets the major version number of the current platform.
        /// </summary>
        public static int OSMajorVersion
        {
            // These properties read Environment.OSVersion on each access, so they match the
            // version numbers GetOSName switches on.
            get { return Environment.OSVersion.Version.Major; }
        }

        /// <summary>
        /// Gets the minor version number of the current platform.
        /// </summary>
        public static int OSMinorVersion
        {
            get { return Environment.OSVersion.Version.Minor; }
        }

        /// <summary>
        /// Gets the build number of the current platform.
        /// </summary>
        public static int OSBuildVersion
        {
            // The build number separates releases that share a major and minor version, as with
            // the 4.10 check in GetOSName.
            get { return Environment.OSVersion.Version.Build; }
        }

        /// <summary>
        /// Gets the revision number of the current platform.
        /// </summary>
        public static int OSRevisionVersion
        {
            get { return Environment.OSVersion.Version.Revision; }
        }

        /// <summary> 
        /// The function determines whether the current execution environment is Wow64 emulation. 
        /// </summary> 
        /// <returns>Returns true if the execution environment is Wow64 emulation, otherwise it returns false.</returns>
        public static bool IsWoW64Environment()
        {
            // A 64-bit process cannot be running under WOW64, so it returns false before any
            // version query.
            if (Win32.Is64BitProcess) return false;

            Win32.OSVERSIONINFOEX osVersion = new Win32.OSVERSIONINFOEX(true);
            // If the version cannot be read, the method reports no WOW64 rather than failing.
            if (!Win32.GetVersionEx(ref osVersion)) return false;

            // Wow64 earliest version = XP Service Pack 2
            if ((Environment.OSVersion.Version.Major == 5 &&
                 Environment.OSVersion.Version.Minor >= 1 &&
                 osVersion.wServicePackMajor >= 2) ||
                 Environment.OSVersion.Version.Major >= 6)
            {
                // Systems before the XP SP2 threshold return false without calling anything; for
                // example, 5.2 with service pack major 1 returns false. Because && short-circuits,
                // IsWow64Process runs only when Win32.ModuleContainsFunction reports the export. A
                // failed call returns false instead of isWow64.
                bool isWow64;
                if (Win32.ModuleContainsFunction("kernel32.dll", "IsWow64Process") &&
                    Win32.IsWow64Process(Win32.GetCurrentProcess(), out isWow64))
                    return isWow64;
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Gets a string value describing the execution environment.
        /// </summary>
        public static string EnvironmentString
        {
            get
            {
                // Without this check, a 64-bit process would fall through to "32bit native",
                // because IsWoW64Environment returns false for it.
                if (Win32.Is64BitProcess) return "Execution environment is 64bit native";

                // Once native 64-bit is ruled out, the WOW64 answer alone chooses between the two
                // 32-bit messages.
                if (IsWoW64Environment())
                    return "Execution environment is 32bit emulation under Wow64";
                else
                    return "Execution environment is 32bit native";
            }
        }

    }
}
