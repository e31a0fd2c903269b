/*
 * Drives a scanner through the TWAIN data source manager library. It finds the manager file, loads
 * it and binds its single DSM_Entry export to one delegate per data structure. It then opens the
 * manager, opens a source, negotiates capabilities and moves image layout and custom data. Calls
 * follow that order: LoadDsmLibrary, LoadDsm, OpenDsm, OpenSrc, then capability, enable and data
 * calls, and finally CloseSrc, CloseDsm and Unload to unwind. Every request carries m_AppId as
 * origin, and failures become Error codes kept in m_ErrorStatus. Container memory goes through the
 * manager's allocator callbacks when it supplied them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Gartavan.ImageKit;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// 트와인 데이터 소스 매니저(DSM) 라이브러리를 통해 스캐너 드라이버와 통신한다.
    /// </summary>
    internal sealed partial class WiaTwain
    {
        /// <summary>
        /// Module handle of the loaded manager; zero means nothing is loaded. Every private
        /// DSMEntry overload tests it before calling out, so a zero handle turns any request into
        /// TwRC.Failure instead of a native call.
        /// </summary>
        private IntPtr m_hLibTwdsm;
        /// <summary>
        /// Full path chosen by LoadDsmLibrary and later handed to LoadLibrary by LoadDsm; it stays
        /// empty until LoadDsmLibrary runs.
        /// </summary>
        private String m_pszDsmFilePath;
        /// <summary>
        /// True when LoadDsmLibrary picked the 64-bit manager file or a caller-supplied file.
        /// OpenDsm then announces protocol 2.2 with DF_APP2, and OpenSrc skips the WIA product-name
        /// test, so m_IsWia keeps its reset value.
        /// </summary>
        private Boolean m_fCheckAndLoad64BitDsm;
        /// <summary>
        /// Application identity sent as origin of every request. Its IsIdUsed flag records whether
        /// the manager is open, and its ParentHwnd doubles as the data argument of OpenDSM and
        /// CloseDSM.
        /// </summary>
        private DsIdentity m_AppId;
        /// <summary>
        /// Source identity used as destination for source-directed requests; IsIdUsed marks an open
        /// source and IsDSEnabled an enabled one.
        /// </summary>
        private DsIdentity m_SrcId;
        /// <summary>
        /// Last mapped error. Most methods overwrite it, but some paths leave it as it was:
        /// DisableDs on a failed return code, ValidateSrcId, and CloseSrc with its flag off.
        /// </summary>
        private Gartavan.ImageKit.Error m_ErrorStatus;
        private ManufacturerNumber m_ManufacturerNumber;
        private Boolean m_IsDrScanner;
        /// <summary>
        /// Item list of CAP_SUPPORTEDCAPS read in OpenSrc. Null means the list could not be read or
        /// no source is open, which QuerySupport reports as -1.
        /// </summary>
        private Int32[] pSupportedCapabilityList;
        /// <summary>
        /// Manager entry point structure. When its memory callbacks are non-null they replace the
        /// Win32 Global* functions in GlobalAlloc, GlobalFree, GlobalLock and GlobalUnlock.
        /// </summary>
        private TW_ENTRYPOINT m_EntryPoint;
        /// <summary>
        /// True once the manager handed back its entry point. OpenSrc forwards the entry point to a
        /// source only while this is set, and CloseDsm clears it together with the callbacks.
        /// </summary>
        private Boolean m_fEntryPointSetup;
        private Boolean m_IsWia;
        /// <summary>
        /// Range of CAP_CEI_WINDOW, read in OpenSrc only for DR scanners; for any other source it
        /// is a freshly constructed CapabilityRange.
        /// </summary>
        private CapabilityRange m_capCeiWindow;

        /// <summary>
        /// Each delegate below is bound to the same DSM_Entry export. They differ only in how the
        /// last argument is marshaled, so each data structure gets a signature the marshaler can
        /// copy in and back out.
        /// </summary>
        private tdsmEntry m_pDsmEntry;
        private tdsmIdentity m_pDsmIdentity;
        private tdsmUserInterface m_pDsmUserInterface;
        private tdsmStatus m_pDsmStatus;
        private tdsmCapability m_pDsmCapability;
        private tdsmImageLayout m_pDsmImageLayout;
        private tdsmEvent m_pDsmEvent;
        private tdsmImageInfo m_pDsmImageInfo;
        private tdsmPendingXfers m_pDsmPendingXfers;
        private tdsmSetupFileXfer m_pDsmSetupFileXfer;
        private tdsmSetupMemXfer m_pDsmSetupMemXfer;
        private tdsmPalette8 m_pDsmPalette8;
        private tdsmImageMemXfer m_pDsmImageMemXfer;
        private tdsmEntryPoint m_pDsmEntryPoint;
        private tdsmCustomDsData m_pDsmCustomDsData;
        private tdsmCaErrorCode m_pDsmCaErrorCode;
        private tdsmEpData m_pDsmEpData;
        private tdsmEpDataEx m_pDsmEpDataEx;

        /// <summary>
        /// Byte size of a TW_STR32 field. OpenDsm cuts longer identity strings to 33 bytes, leaving
        /// one byte for the terminator. Example: a 40-byte manufacturer name keeps its first 33
        /// bytes.
        /// </summary>
        private const Int32 TW_STR32_LENGTH = 34;
        /// <summary>
        /// Country and language codes written into the application's protocol version by OpenDsm.
        /// The Japanese pair is chosen only for the two culture LCIDs tested there, and the USA
        /// pair for every other culture.
        /// </summary>
        private const UInt16 COUNTRY_USA = 1;
        private const UInt16 COUNTRY_JAPAN = 81;
        private const UInt16 LANGUAGE_USA = 13;
        private const UInt16 LANGUAGE_JAPANESE = 68;

        /// <summary>
        /// Data group and feature flags combined into SupportedGroups. DF_DSM2 and DF_DS2 are
        /// tested on identities filled in by the manager and the source; DF_APP2 is set on our own
        /// identity.
        /// </summary>
        private const UInt32 DG_CONTROL = 0x0001;
        private const UInt32 DG_IMAGE = 0x0002;
        private const UInt32 DF_DSM2 = 0x10000000;
        private const UInt32 DF_APP2 = 0x20000000;
        private const UInt32 DF_DS2 = 0x40000000;

        /// <summary>
        /// Container type sent by ResetCapability, so the source picks the container it returns.
        /// </summary>
        private const UInt16 TWON_DONTCARE16 = 0xFFFF;
        /// <summary>
        /// Capability ids used directly here. The supported capability list is read in OpenSrc. The
        /// image data set capability's array is read from its last item. The window capability is
        /// read only for DR scanners.
        /// </summary>
        private const UInt16 CAP_SUPPORTEDCAPS = 0x1005;
        private const UInt16 ICAP_IMAGEDATASET = 0x112E;
        private const UInt16 CAP_CEI_WINDOW = 0x8034;

        /// <summary>
        /// Flags for the Win32 fallback allocator: a movable, zero-filled block. Every container is
        /// therefore locked before it is read or written.
        /// </summary>
        private const UInt32 GMEM_MOVEABLE = 0x0002;
        private const UInt32 GMEM_ZEROINIT = 0x0040;

        /// <summary>
        /// Substring searched case-sensitively in the source's product name to set m_IsWia.
        /// </summary>
        private const String WIA_PRODUCT_WORD = "WIA";

        /// <summary>
        /// Default manager file names and the export resolved from them. The 64-bit name is looked
        /// up in the System folder; the 32-bit name in the Windows folder or in the common program
        /// files (x86) folder.
        /// </summary>
        private static readonly String DFLT_DSM_FILE_64 = "TWAINDSM.DLL";
        private static readonly String DFLT_DSM_FILE_32 = "TWAIN_32.DLL";
        private static readonly String FUNC_DSMENTRY = "DSM_Entry";

        /// <summary>
        /// The three kernel32 imports load the manager, release it and resolve DSM_Entry; the path
        /// and export name are passed as ANSI strings.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] String lpFileName);

        [DllImport("kernel32", EntryPoint = "FreeLibrary", SetLastError = true)]
        private static extern Boolean FreeLibrary(IntPtr hModule);

        [DllImport("kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] String lpProcName);

        /// <summary>
        /// Starts with no library, no open manager or source and no capability list. The path stays
        /// empty, so LoadDsmLibrary must run before LoadDsm can load anything.
        /// </summary>
        internal WiaTwain()
        {
            m_hLibTwdsm = IntPtr.Zero;
            m_fCheckAndLoad64BitDsm = false;
            m_pszDsmFilePath = String.Empty;
            m_AppId = new DsIdentity();
            m_SrcId = new DsIdentity();
            m_ManufacturerNumber = ManufacturerNumber.Undefined;
            m_IsDrScanner = false;
            pSupportedCapabilityList = null;
            m_IsWia = false;
        }

        /// <summary>
        /// 전용 삭제자
        /// </summary>
        ~WiaTwain()
        {
            // Releases the manager module if it is still loaded. No CloseDS or CloseDSM is sent
            // from here, so sources and the manager are closed only by explicit CloseSrc and
            // CloseDsm calls.
            Unload();
        }

        /// <summary>
        /// 현재 연결된 애플리케이션 Id의 구조체를 반환한다.
        /// </summary>
        internal DsIdentity AppId
        {
            get
            {
                return m_AppId;
            }
        }

        /// <summary>
        /// 현재 연결된 소스 Id 구조체를 반환한다.
        /// </summary>
        internal DsIdentity SrcId
        {
            get
            {
                return m_SrcId;
            }
        }

        /// <summary>
        /// 현재 연결된 드라이버 대한 오류 상태를 반환한다.
        /// </summary>
        internal Gartavan.ImageKit.Error ErrorStatus
        {
            get
            {
                return m_ErrorStatus;
            }
        }

        /// <summary>
        /// 현재 연결된 스캐너 드라이버에 대한 제조사를 반환한다.
        /// </summary>
        internal ManufacturerNumber ManufacturerNumber
        {
            get
            {
                return m_ManufacturerNumber;
            }
        }

        /// <summary>
        /// 현재 연결된 스캐너 드라이버가 드라이버 스캔 방식 인지 아닌지를 반환한다
        /// </summary>
        internal bool IsDrScanner
        {
            get
            {
                return m_IsDrScanner;
            }
        }

        /// <summary>
        /// True only when the 32-bit manager path was used and the open source's product name
        /// contains WIA_PRODUCT_WORD; CloseSrc resets it.
        /// </summary>
        internal bool Wia
        {
            get
            {
                return m_IsWia;
            }
        }

        /// <summary>
        /// Filled by OpenSrc and meaningful only while IsDrScanner is true; otherwise it holds a
        /// default-constructed range.
        /// </summary>
        internal CapabilityRange CapCeiWindow
        {
            get
            {
                return m_capCeiWindow;
            }
        }

        /// <summary>
        /// 로드할 트와인 데이터 소스 매니저 라이브러리를 지정하고 파일이 있는지 확인한다.
        /// </summary>
        /// <param name="pszFilePath">로드할 dsm 파일 경로를 지정한다. 값을 지정하지 않으면 (null, String.Empty 포함) 시스템 폴더의 트와인 표준 라이브러리를 검색한다.</param>
        /// <returns>성공하면 true, 실패하면 false</returns>
        internal bool LoadDsmLibrary(string pszFilePath)
        {
            // 함수가 리턴할 값
            Boolean fRet = false;

            // Only checks that the chosen file exists and records its path and bitness; nothing is
            // loaded until LoadDsm runs.
            String strFolderPath = null;
            Char DirectorySeparatorChar;
            // No path given: the process bitness picks the file. A 64-bit process gets
            // System\TWAINDSM.DLL with the 2.x flag set; a 32-bit process gets
            // Windows\TWAIN_32.DLL with the flag cleared.
            if (String.IsNullOrEmpty(pszFilePath))
            {
                if (Environment.Is64BitProcess)
                {
                    strFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                    DirectorySeparatorChar = Path.DirectorySeparatorChar;
                    m_pszDsmFilePath = strFolderPath + DirectorySeparatorChar.ToString() + DFLT_DSM_FILE_64;
                    fRet = File.Exists(m_pszDsmFilePath);
                    m_fCheckAndLoad64BitDsm = true;
                }
                else
                {
                    strFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                    DirectorySeparatorChar = Path.DirectorySeparatorChar;
                    m_pszDsmFilePath = strFolderPath + DirectorySeparatorChar.ToString() + DFLT_DSM_FILE_32;
                    fRet = File.Exists(m_pszDsmFilePath);
                    m_fCheckAndLoad64BitDsm = false;
                }
            }
            else if (pszFilePath.IndexOf(DFLT_DSM_FILE_32, StringComparison.OrdinalIgnoreCase) != -1)
            {
                // A path naming TWAIN_32.DLL in any letter case is not used as given. Only the
                // file name is kept, and the folder comes from the CommonProgramFiles(x86)
                // variable. If that variable is unset, the concatenation yields just a separator
                // plus the file name, and File.Exists decides the result.
                strFolderPath = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
                DirectorySeparatorChar = Path.DirectorySeparatorChar;
                m_pszDsmFilePath = strFolderPath + DirectorySeparatorChar.ToString() + DFLT_DSM_FILE_32;
                fRet = File.Exists(m_pszDsmFilePath);
                m_fCheckAndLoad64BitDsm = false;
            }
            else
            {
                // Any other path is used as-is when it exists; otherwise the 64-bit default in the
                // System folder is tried. Both outcomes set the 2.x flag, so a custom file is
                // treated as a 2.x manager by OpenDsm.
                fRet = File.Exists(pszFilePath);
                if (fRet)
                {
                    m_pszDsmFilePath = pszFilePath;
                }
                else
                {
                    strFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                    DirectorySeparatorChar = Path.DirectorySeparatorChar;
                    m_pszDsmFilePath = strFolderPath + DirectorySeparatorChar.ToString() + DFLT_DSM_FILE_64;
                    fRet = File.Exists(m_pszDsmFilePath);
                }
                m_fCheckAndLoad64BitDsm = true;
            }

            // True only when the final chosen path exists. m_pszDsmFilePath is overwritten even
            // when the result is false.
            return fRet;
        }

        /// <summary>
        /// 라이브러리 핸들의 유효성을 확인한다.
        /// </summary>
        /// <returns></returns>
        internal Boolean ValidateDsmLibHandle()
        {
            // Reports only that LoadDsm succeeded and Unload has not run since; it does not check
            // whether DSM_Entry was resolved.
            if (m_hLibTwdsm == IntPtr.Zero)
                return false;
            return true;
        }

        /// <summary>
        /// 라이브러리를 로드하고 DSM_Entry 함수 포인터를 가져온다.
        /// </summary>
        /// <returns> 성공하면 true, 실패하면 false</returns>
        internal bool LoadDsm()
        {
            // Uses the path from LoadDsmLibrary. With an empty or missing path the load fails, and
            // false is returned before the delegates are reset, so they keep their earlier values.
            m_hLibTwdsm = LoadLibrary(m_pszDsmFilePath);
            if (m_hLibTwdsm == IntPtr.Zero)
            {
                return false;
            }

            // releated lib function reset
            m_pDsmEntry = null;
            m_pDsmIdentity = null;
            m_pDsmUserInterface = null;
            m_pDsmStatus = null;
            m_pDsmCapability = null;
            m_pDsmImageLayout = null;
            m_pDsmEvent = null;
            m_pDsmImageInfo = null;
            m_pDsmPendingXfers = null;
            m_pDsmSetupFileXfer = null;
            m_pDsmSetupMemXfer = null;
            m_pDsmPalette8 = null;
            m_pDsmImageMemXfer = null;
            m_pDsmEntryPoint = null;
            m_pDsmCustomDsData = null;
            m_pDsmCaErrorCode = null;
            m_pDsmEpData = null;
            m_pDsmEpDataEx = null;

            // get dlfunction
            m_pDsmEntry = (tdsmEntry)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmEntry));

            // Every delegate resolves the same export name. GetDlFunction gives null for a missing
            // export, and every DSMEntry overload then answers TwRC.Failure instead of throwing.
            m_pDsmIdentity = (tdsmIdentity)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmIdentity));

            m_pDsmUserInterface = (tdsmUserInterface)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmUserInterface));

            m_pDsmStatus = (tdsmStatus)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmStatus));

            m_pDsmCapability = (tdsmCapability)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmCapability));

            m_pDsmImageLayout = (tdsmImageLayout)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmImageLayout));

            m_pDsmEvent = (tdsmEvent)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmEvent));

            m_pDsmImageInfo = (tdsmImageInfo)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmImageInfo));

            m_pDsmPendingXfers = (tdsmPendingXfers)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmPendingXfers));

            m_pDsmSetupFileXfer = (tdsmSetupFileXfer)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmSetupFileXfer));

            m_pDsmSetupMemXfer = (tdsmSetupMemXfer)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmSetupMemXfer));

            m_pDsmPalette8 = (tdsmPalette8)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmPalette8));

            m_pDsmImageMemXfer = (tdsmImageMemXfer)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmImageMemXfer));

            m_pDsmEntryPoint = (tdsmEntryPoint)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmEntryPoint));

            m_pDsmCustomDsData = (tdsmCustomDsData)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmCustomDsData));

            m_pDsmCaErrorCode = (tdsmCaErrorCode)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY,
                typeof(tdsmCaErrorCode));

            m_pDsmEpData = (tdsmEpData)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmEpData));

            m_pDsmEpDataEx = (tdsmEpDataEx)GetDlFunction(m_hLibTwdsm, FUNC_DSMENTRY, typeof(tdsmEpDataEx));

            // Returns true once the module is loaded, even if DSM_Entry could not be resolved;
            // only a later request reveals that.
            return true;
        }

        /// <summary>
        /// DLL을 메모리에서 제거하고 함수 포인터를 해제한다.
        /// </summary>
        /// <returns></returns>
        internal bool Unload()
        {
            // Returns false when nothing is loaded, so a second call, or the finalizer after an
            // explicit call, does nothing.
            if (m_hLibTwdsm == IntPtr.Zero)
            {
                return false;
            }
            // The FreeLibrary result is ignored. The delegates are dropped right after, and each
            // DSMEntry overload tests both them and the handle, so no request reaches the released
            // module.
            FreeLibrary(m_hLibTwdsm);
            m_pDsmEntry = null;
            m_pDsmIdentity = null;
            m_pDsmUserInterface = null;
            m_pDsmStatus = null;
            m_pDsmCapability = null;
            m_pDsmImageLayout = null;
            m_pDsmEvent = null;
            m_pDsmImageInfo = null;
            m_pDsmPendingXfers = null;
            m_pDsmSetupFileXfer = null;
            m_pDsmSetupMemXfer = null;
            m_pDsmPalette8 = null;
            m_pDsmImageMemXfer = null;
            m_pDsmEntryPoint = null;
            m_pDsmCustomDsData = null;
            m_pDsmCaErrorCode = null;
            m_pDsmEpData = null;
            m_pDsmEpDataEx = null;

            m_hLibTwdsm = IntPtr.Zero;

            return true;
        }

        /// <summary>
        /// 함수 포인터로부터 델리게이트 인스턴스 생성
        /// </summary>
        /// <param name="lib">라이브러리 핸들</param>
        /// <param name="functionName">함수이름</param>
        /// <param name="delegateType">자동 캐스팅 할 타입</param>
        /// <returns></returns>
        private Delegate GetDlFunction(IntPtr lib, String functionName, Type delegateType)
        {
            // Resolves the named export and wraps it in a delegate of the requested type for the
            // caller to cast. A missing export yields null, which casts to a null delegate.
            IntPtr ip = GetProcAddress(lib, functionName);
            if (ip != IntPtr.Zero)
            {
                return Marshal.GetDelegateForFunctionPointer(ip, delegateType);
            }
            return null;
        }

        /// <summary>
        /// Lowest layer: each private overload checks the module handle and its own delegate and
        /// returns TwRC.Failure if either is missing. Otherwise the native return code is passed
        /// straight through. Exceptions from the marshaler or native code are not caught here; the
        /// callers wrap these calls in try blocks.
        /// </summary>
        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, ref IntPtr pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmEntry == null)
            {
                return TwRC.Failure;
            }

            // pData goes by reference so the manager can write back through it; OpenDSM and
            // CloseDSM pass the parent window handle this way.
            return m_pDsmEntry(pOrigin, pDest, dg, dat, msg, ref pData);
        }

        /// <summary>
        /// A null pDest addresses the manager itself, as in the identity requests that list, open
        /// and close sources. Identities marshaled in and out let the manager write fields such as
        /// SupportedGroups back into the passed objects.
        /// </summary>
        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TwIdentity pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmIdentity == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmIdentity(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_USERINTERFACE pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmUserInterface == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmUserInterface(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_STATUS pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmStatus == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmStatus(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_CAPABILITY pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmCapability == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmCapability(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGELAYOUT pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmImageLayout == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmImageLayout(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_EVENT pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmEvent == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmEvent(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGEINFO pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmImageInfo == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmImageInfo(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_PENDINGXFERS pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmPendingXfers == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmPendingXfers(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_SETUPFILEXFER pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmSetupFileXfer == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmSetupFileXfer(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_SETUPMEMXFER pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmSetupMemXfer == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmSetupMemXfer(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_PALETTE8 pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmPalette8 == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmPalette8(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGEMEMXFER pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmImageMemXfer == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmImageMemXfer(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_ENTRYPOINT pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmEntryPoint == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmEntryPoint(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_CUSTOMDSDATA pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmCustomDsData == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmCustomDsData(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] CA_ERRORINFO pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmCaErrorCode == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmCaErrorCode(pOrigin, pDest, dg, dat, msg, pData);
        }

        /// <summary>
        /// The last two private overloads take EpTwDAT instead of TwDAT, pairing it with their own
        /// data structures.
        /// </summary>
        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, EpTwDAT dat, TwMsg msg, [In, Out] EpTwainData pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmEpData == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmEpData(pOrigin, pDest, dg, dat, msg, pData);
        }

        private TwRC DSMEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, EpTwDAT dat, TwMsg msg, [In, Out] EpTwainDataEx pData)
        {
            if (m_hLibTwdsm == IntPtr.Zero || m_pDsmEpDataEx == null)
            {
                return TwRC.Failure;
            }

            return m_pDsmEpDataEx(pOrigin, pDest, dg, dat, msg, pData);
        }

        /// <summary>
        /// Public forms fill in the current application and source identities, so they address the
        /// open source. Manager-level requests use the private overloads with a null destination
        /// instead.
        /// </summary>
        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, ref IntPtr pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, ref pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_CAPABILITY pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_EVENT pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGEINFO pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_PENDINGXFERS pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_SETUPFILEXFER pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_SETUPMEMXFER pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_PALETTE8 pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGEMEMXFER pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, EpTwDAT dat, TwMsg msg, [In, Out] EpTwainData pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal TwRC DSMEntry(TwDG dg, EpTwDAT dat, TwMsg msg, [In, Out] EpTwainDataEx pData)
        {
            return DSMEntry(m_AppId.Id, m_SrcId.Id, dg, dat, msg, pData);
        }

        internal void OpenDsm(IntPtr hwnd, UInt16 major, UInt16 minor, String strInfo, String strManufacturer,
            String strProductFamily, String strProductName)
        {
            // Size comes from the marshaled size of the DsIdentity wrapper. MemType AppHandle is
            // the marker CloseDsm checks, so CloseDsm refuses to run before this method.
            m_AppId.Size = (UInt32)Marshal.SizeOf(m_AppId);
            m_AppId.ParentHwnd = hwnd;
            m_AppId.MemType = DSKind.AppHandle;

            // Set Protocol
            Byte[] bytTmpStr;
            // LCID 0x11 is the neutral Japanese culture and 0x0411 the Japan-specific one; any
            // other culture announces the USA pair.
            CultureInfo CurInfo = CultureInfo.CurrentCulture;
            if ((CurInfo.LCID == 0x11) || (CurInfo.LCID == 0x0411))
            {
                m_AppId.Id.ProtocolVersion.Language = LANGUAGE_JAPANESE;
                m_AppId.Id.ProtocolVersion.Country = COUNTRY_JAPAN;
            }
            else
            {
                m_AppId.Id.ProtocolVersion.Language = LANGUAGE_USA;
                m_AppId.Id.ProtocolVersion.Country = COUNTRY_USA;
            }
            // major and minor are the application's own version numbers. The protocol version
            // announced to the manager is set separately below.
            m_AppId.Id.ProtocolVersion.MajorNum = major;
            m_AppId.Id.ProtocolVersion.MinorNum = minor;

            // Protocol information. (TWAIN 2.0 required)
            m_AppId.Id.SupportedGroups = DG_CONTROL | DG_IMAGE;
            // The 2.x path announces protocol 2.2 and DF_APP2; the 32-bit path announces 1.9
            // without that flag. The entry point request after OpenDSM is only made when the
            // manager answers with DF_DSM2.
            if (m_fCheckAndLoad64BitDsm)
            {
                m_AppId.Id.ProtocolMajor = 2;
                m_AppId.Id.ProtocolMinor = 2;
                m_AppId.Id.SupportedGroups |= DF_APP2;
            }
            else
            {
                m_AppId.Id.ProtocolMajor = 1;
                m_AppId.Id.ProtocolMinor = 9;
            }

            // protocollocal data
            bytTmpStr = Encoding.Default.GetBytes(strInfo);
            // Each string is measured in default-code-page bytes rather than characters, because
            // the field has a fixed byte size. A value longer than 34 bytes keeps its first 33
            // bytes; shorter values are stored unchanged.
            if (bytTmpStr != null && bytTmpStr.Length > TW_STR32_LENGTH)
                m_AppId.Id.ProtocolVersion.Info = Encoding.Default.GetString(bytTmpStr, 0, TW_STR32_LENGTH - 1);
            else
                m_AppId.Id.ProtocolVersion.Info = strInfo;

            // Information about the application's manufacturer.
            bytTmpStr = Encoding.Default.GetBytes(strManufacturer);
            if (bytTmpStr != null && bytTmpStr.Length > TW_STR32_LENGTH)
                m_AppId.Id.Manufacturer = Encoding.Default.GetString(bytTmpStr, 0, TW_STR32_LENGTH - 1);
            else
                m_AppId.Id.Manufacturer = strManufacturer;

            // Information about the applicaton's product family.
            bytTmpStr = Encoding.Default.GetBytes(strProductFamily);
            if (bytTmpStr != null && bytTmpStr.Length > TW_STR32_LENGTH)
                m_AppId.Id.ProductFamily = Encoding.Default.GetString(bytTmpStr, 0, TW_STR32_LENGTH - 1);
            else
                m_AppId.Id.ProductFamily = strProductFamily;

            // Information about the product name of the application.
            bytTmpStr = Encoding.Default.GetBytes(strProductName);
            if (bytTmpStr != null && bytTmpStr.Length > TW_STR32_LENGTH)
                m_AppId.Id.ProductName = Encoding.Default.GetString(bytTmpStr, 0, TW_STR32_LENGTH - 1);
            else
                m_AppId.Id.ProductName = strProductName;

            // The return value is dropped; callers read ErrorStatus or the AppId identity's
            // IsIdUsed flag to learn whether the manager opened.
            CheckOpenDsmCapabilityNViceVersa();
        }

        /// <summary>
        /// Opens the manager once. A second call while IsIdUsed is set returns true without sending
        /// OpenDSM again and without touching ErrorStatus.
        /// </summary>
        private Boolean CheckOpenDsmCapabilityNViceVersa()
        {
            if (m_AppId.IsIdUsed)
                return true;

            TwRC nRetVal;
            try
            {
                // pDest is null because OpenDSM is addressed to the manager; the parent window
                // handle travels by reference as the data argument.
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Parent, TwMsg.OpenDSM,
                    ref m_AppId.ParentHwnd);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return false;
            }
            if (nRetVal == TwRC.Success)
            {
                m_AppId.IsIdUsed = true;
                m_EntryPoint = new TW_ENTRYPOINT();
                m_fEntryPointSetup = false;
                // DF_DSM2 is tested on our own identity after OpenDSM. It is therefore the
                // manager's reply, written back into m_AppId.Id, that enables the entry point
                // request.
                if ((m_AppId.Id.SupportedGroups & DF_DSM2) == DF_DSM2)
                {
                    // Size is set before the Get so the manager can check the structure. If the
                    // Get fails, the callbacks stay null and the Global* helpers use Win32.
                    m_EntryPoint.Size = (UInt32)Marshal.SizeOf(m_EntryPoint);
                    nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.EntryPoint, TwMsg.Get,
                        m_EntryPoint);
                    if (nRetVal == TwRC.Success)
                        m_fEntryPointSetup = true;
                }
            }

            // Status is mapped even after success, where the mapping returns Success without a
            // status query. The result is IsIdUsed, so a manager opened earlier also reports true.
            m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);
            return m_AppId.IsIdUsed;
        }

        internal bool CloseDsm()
        {
            // Both checks fail with NotOpenDataSource. MemType is AppHandle only after OpenDsm,
            // and IsIdUsed is set only after a successful OpenDSM.
            if (m_AppId.MemType != DSKind.AppHandle)
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.NotOpenDataSource;
                return false;
            }

            if (!m_AppId.IsIdUsed)
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.NotOpenDataSource;
                return false;
            }

            // The manager's callbacks are dropped before CloseDSM is sent, so from here on
            // GlobalAlloc, GlobalFree, GlobalLock and GlobalUnlock use Win32.
            if (m_fEntryPointSetup)
            {
                m_EntryPoint.DSMEntry = IntPtr.Zero;
                m_EntryPoint.MemAllocate = null;
                m_EntryPoint.MemFree = null;
                m_EntryPoint.MemLock = null;
                m_EntryPoint.MemUnlock = null;

                m_fEntryPointSetup = false;
            }

            TwRC nRetVal;
            try
            {
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Parent, TwMsg.CloseDSM,
                    ref m_AppId.ParentHwnd);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return false;
            }
            // IsIdUsed is cleared only on success. A failed close leaves the manager marked open,
            // so a later CloseDsm sends CloseDSM again.
            if (nRetVal == TwRC.Success)
            {
                m_AppId.IsIdUsed = false;
            }

            m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);
            return (nRetVal == TwRC.Success);
        }

        /// <summary>
        /// Shows the manager's source selection dialog. The chosen identity is returned as
        /// DataSourceInformation but not stored in m_SrcId, so the caller passes its ProductName to
        /// OpenSrc. On a user cancel it returns null, and the status mapping starts from Canceled
        /// for that code.
        /// </summary>
        internal DataSourceInformation SelectSrcId()
        {
            TwRC nRetVal;
            TwIdentity srcIdentity = new TwIdentity();
            try
            {
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity,
                    TwMsg.UserSelect, srcIdentity);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return null;
            }

            m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);

            if (nRetVal == TwRC.Success)
            {
                return StructToDataSource(srcIdentity);
            }

            return null;
        }

        /// <summary>
        /// Walks the manager's source list. GetDefault is read first for its product name, then
        /// GetFirst and GetNext refill the same srcItem. Each entry is copied into a new
        /// DataSourceInformation before the next call overwrites it.
        /// </summary>
        internal DataSourceInformation[] GetSources(ref int pIndexofDefaultDs)
        {
            TwRC nRetVal;
            Boolean fRet = false;
            TwIdentity srcItem = new TwIdentity();
            String strDefault = "";
            int i = 0;

            try
            {
                // Get default
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.GetDefault, srcItem);
                // With no default source strDefault stays empty, so the default index is set only
                // if a listed source has an empty product name.
                if (nRetVal == TwRC.Success)
                {
                    strDefault = srcItem.ProductName;
                }

                // Get first
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.GetFirst, srcItem);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return null;
            }

            if (nRetVal != TwRC.Success)
            {
                m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);
                return null;
            }

            List<DataSourceInformation> dsList = new List<DataSourceInformation>();
            dsList.Add(StructToDataSource(srcItem));

            // pIndexofDefaultDs is written only on a name match and otherwise keeps the caller's
            // value. With duplicate names the last match wins. Example: default B and list A, B, B
            // give index 2.
            if (strDefault == srcItem.ProductName)
            {
                pIndexofDefaultDs = i;
            }

            i++;


            // Get next
            while (true)
            {
                // GetNext calls sit outside the try block, so an exception here reaches the caller
                // instead of becoming AccessDSMFile.
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.GetNext, srcItem);
                if (nRetVal != TwRC.Success)
                    break;

                dsList.Add(StructToDataSource(srcItem));
                if (strDefault == srcItem.ProductName)
                    pIndexofDefaultDs = i;
                i++;
            }

            // Only EndOfList ends the walk successfully. Any other stop code discards the entries
            // already collected, returns null and leaves the mapped error in ErrorStatus.
            if (nRetVal == TwRC.EndOfList)
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.Success;
                fRet = true;
            }
            else
            {
                m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);
                fRet = false;
            }

            if (fRet)
            {
                return dsList.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Unlike GetSources, this lookup sets ErrorStatus to Success explicitly when the default
        /// source is found.
        /// </summary>
        internal DataSourceInformation GetDefaultSrcId()
        {
            TwRC nRetVal;
            TwIdentity srcItem = new TwIdentity();

            try
            {
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.GetDefault, srcItem);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return null;
            }

            if (nRetVal == TwRC.Success)
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.Success;
                return StructToDataSource(srcItem);
            }

            m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);

            return null;
        }

        /// <summary>
        /// Copies the identity's names and version fields into a new object, so later calls that
        /// refill the same TwIdentity leave the result unchanged.
        /// </summary>
        private DataSourceInformation StructToDataSource(TwIdentity srcItem)
        {
            DataSourceInformation dsInfo = new DataSourceInformation();

            dsInfo.Manufacturer = srcItem.Manufacturer;
            dsInfo.ProductFamily = srcItem.ProductFamily;
            dsInfo.ProductName = srcItem.ProductName;
            dsInfo.ProtocolMajor = srcItem.ProtocolMajor;
            dsInfo.ProtocolMinor = srcItem.ProtocolMinor;

            dsInfo.MajorNum = srcItem.ProtocolVersion.MajorNum;
            dsInfo.MinorNum = srcItem.ProtocolVersion.MinorNum;
            dsInfo.Info = srcItem.ProtocolVersion.Info;

            return dsInfo;
        }

        /// <summary>
        /// Asks for the default source and writes it into m_SrcId.Id, replacing whatever identity
        /// was there; OpenSrc relies on this when no product name is given. An exception gives
        /// false without touching ErrorStatus.
        /// </summary>
        private Boolean ValidateSrcId()
        {
            TwRC nRetVal;
            try
            {
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.GetDefault,
                    m_SrcId.Id);
            }
            catch
            {
                return false;
            }
            return (nRetVal == TwRC.Success);
        }

        /// <summary>
        /// 데이터 소스를 연다.
        /// </summary>
        /// <param name="ProductName">지정된 프로덕트 이름의 소스를 찾아 연결합니다.</param>
        /// <returns></returns>
        internal Boolean OpenSrc(String ProductName)
        {
            // The source identity carries the application's parent window and the SrcHandle marker
            // that CloseSrc checks.
            m_SrcId.Size = (UInt32)Marshal.SizeOf(m_SrcId);
            m_SrcId.ParentHwnd = m_AppId.ParentHwnd;
            m_SrcId.MemType = DSKind.SrcHandle;

            // With an empty name, the default identity is loaded through ValidateSrcId and
            // FindSrcDsId then opens it. A non-empty name skips the default lookup, and
            // FindSrcDsId sets the product name. Either failure resets m_SrcId.Id to a fresh
            // identity and maps a plain Failure into ErrorStatus.
            if (String.IsNullOrEmpty(ProductName) && (ValidateSrcId() == false))
            {
                m_ErrorStatus =
                    GetErrorByTwainReturnCode(m_AppId.Id, null, TwRC.Failure);

                m_SrcId.Id = new TwIdentity();

                return false;
            }
            else
            {
                if (!FindSrcDsId(ProductName))
                {
                    m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, TwRC.Failure);

                    m_SrcId.Id = new TwIdentity();

                    return false;
                }
            }

            // WIA detection runs before GetManufacturerNumber because the last manufacturer branch
            // there reads m_IsWia. On the 2.x path m_IsWia keeps its value from the constructor or
            // the last CloseSrc.
            m_IsDrScanner = false;
            if (!m_fCheckAndLoad64BitDsm)
                m_IsWia = FindOutWord(m_SrcId.Id.ProductName, WIA_PRODUCT_WORD, 0);
            m_ManufacturerNumber = GetManufacturerNumber(m_SrcId.Id);
            // The DR flag is set for one manufacturer only: when its product name contains DR, or
            // its manufacturer string contains the second marker word. Both tests are
            // case-sensitive.
            if (m_ManufacturerNumber == ManufacturerNumber.Canon)
            {
                if (FindOutWord(m_SrcId.Id.ProductName, "DR", 0))
                {
                    m_IsDrScanner = true;
                }
                else if (FindOutWord(m_SrcId.Id.Manufacturer, "imageFORMULA", 0))
                {
                    m_IsDrScanner = true;
                }
            }

            UInt16 nItemObjectType = 0;
            UInt32 nMaxItems = 0, nCurrentIndex = 0;
            // The supported capability list is cached once per open source and cleared on close.
            // QuerySupport depends on it.
            pSupportedCapabilityList =
                GetCapability(CAP_SUPPORTEDCAPS, ref nItemObjectType, ref nMaxItems,
                    ref nCurrentIndex);

            // The window range is read only for DR scanners. Its return value is ignored, so a
            // failed read leaves the freshly constructed range.
            m_capCeiWindow = new CapabilityRange();
            if (m_IsDrScanner)
            {
                Int32 value = 0;
                GetCapability(CAP_CEI_WINDOW, ref value, ref m_capCeiWindow);
            }

            // The entry point is forwarded to the source only when the source announces DF_DS2 and
            // the manager supplied one. A failed Set clears only the setup flag, and the method
            // still returns true.
            if (
                ((m_SrcId.Id.SupportedGroups & DF_DS2) == DF_DS2) &&
                m_fEntryPointSetup && 
                (DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Control, TwDAT.EntryPoint, TwMsg.Set,
                m_EntryPoint) != TwRC.Success)
                )
            {
                m_fEntryPointSetup = false;
            }

            return true;
        }


        /// <summary>
        /// Returns true without a new OpenDS while a source is already open, so a different product
        /// name is ignored until CloseSrc.
        /// </summary>
        private Boolean FindSrcDsId(String pszProductName)
        {
            if (m_SrcId.IsIdUsed)
                return true;

            // With an empty name, the identity already in m_SrcId.Id, such as the default from
            // ValidateSrcId, is opened unchanged.
            if (!String.IsNullOrEmpty(pszProductName))
                m_SrcId.Id.ProductName = pszProductName;

            TwRC nRetVal;
            try
            {
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.OpenDS,
                    m_SrcId.Id);

                // When OpenDS answers EndOfList, the manager's list is searched for an exact,
                // case-sensitive product name match, and the full listed identity is opened
                // instead.
                if (nRetVal == TwRC.EndOfList)
                {
                    TwIdentity SrcIdentityTmp = new TwIdentity();
                    TwRC nRetVal2;
                    Boolean fRet = false;
                    nRetVal2 = DSMEntry(m_AppId.Id, null, TwDG.Control,
                        TwDAT.Identity, TwMsg.GetFirst,
                        SrcIdentityTmp);
                    if (nRetVal2 != TwRC.Success)
                    {
                        m_ErrorStatus = Gartavan.ImageKit.Error.NotFoundScannerDriver;
                        return false;
                    }

                    // The first entry from GetFirst is compared before the loop, because the loop
                    // only examines entries returned by GetNext.
                    if (m_SrcId.Id.ProductName == SrcIdentityTmp.ProductName)
                    {
                        m_SrcId.Id = SrcIdentityTmp;
                        fRet = true;
                        nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control,
                            TwDAT.Identity, TwMsg.OpenDS,
                            m_SrcId.Id);
                    }

                    // The walk stops at the first match, at the end of the list, or at any
                    // failure code.
                    while (!fRet)
                    {
                        nRetVal2 = DSMEntry(m_AppId.Id, null, TwDG.Control,
                            TwDAT.Identity, TwMsg.GetNext,
                            SrcIdentityTmp);
                        if (nRetVal2 != TwRC.Success)
                        {
                            break;
                        }
                        else if (nRetVal2 == TwRC.Success && (m_SrcId.Id.ProductName == SrcIdentityTmp.ProductName))
                        {
                            // The matched list entry replaces m_SrcId.Id, so OpenDS receives the
                            // identity as the manager listed it.
                            m_SrcId.Id = SrcIdentityTmp;
                            fRet = true;
                            nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control,
                                TwDAT.Identity, TwMsg.OpenDS,
                                m_SrcId.Id);
                            break;
                        }
                    }

                    // A failed search sets NotFoundScannerDriver. nRetVal still holds EndOfList
                    // from the first OpenDS, so false is returned below.
                    if (fRet == false)
                    {
                        m_ErrorStatus = Gartavan.ImageKit.Error.NotFoundScannerDriver;
                    }
                }
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return false;
            }

            // IsIdUsed is the result, so any code other than Success from the last OpenDS gives
            // false. OpenSrc then overwrites ErrorStatus with the mapping of a plain Failure.
            if (nRetVal == TwRC.Success)
            {
                m_SrcId.IsIdUsed = true;
            }

            return m_SrcId.IsIdUsed;
        }

        /// <summary>
        /// fSetDebugMsg decides whether any outcome is written to ErrorStatus. With false the
        /// method only returns the result, so an earlier error stays in place.
        /// </summary>
        internal Boolean CloseSrc(Boolean fSetDebugMsg)
        {
            // The three checks reject a missing identity, one never prepared by OpenSrc, and one
            // not currently open.
            if (m_SrcId == null)
            {
                if (fSetDebugMsg)
                    m_ErrorStatus = Gartavan.ImageKit.Error.NotOpenDataSource;
                return false;
            }

            if (m_SrcId.MemType != DSKind.SrcHandle)
            {
                if (fSetDebugMsg)
                    m_ErrorStatus = Gartavan.ImageKit.Error.NotOpenDataSource;
                return false;
            }

            if (m_SrcId.IsIdUsed == false)
            {
                if (fSetDebugMsg)
                    m_ErrorStatus = Gartavan.ImageKit.Error.NotOpenDataSource;
                return false;
            }

            TwRC nRetVal;
            try
            {
                // CloseDS is addressed to the manager, so pDest is null and the source identity is
                // the data.
                nRetVal = DSMEntry(m_AppId.Id, null, TwDG.Control, TwDAT.Identity, TwMsg.CloseDS,
                    m_SrcId.Id);
            }
            catch
            {
                if (fSetDebugMsg)
                    m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return false;
            }

            // On success all per-source state goes back to its initial values: identity,
            // manufacturer, DR and WIA flags and the capability list. QuerySupport therefore
            // answers -1 until the next OpenSrc. IsDSEnabled is not touched here.
            if (nRetVal == TwRC.Success)
            {
                m_SrcId.IsIdUsed = false;
                m_SrcId.Id = new TwIdentity();
                m_ManufacturerNumber = ManufacturerNumber.Undefined;
                m_IsDrScanner = false;
                pSupportedCapabilityList = null;
                m_IsWia = false;
            }

            if (fSetDebugMsg)
                m_ErrorStatus = GetErrorByTwainReturnCode(m_AppId.Id, null, nRetVal);

            return (nRetVal == TwRC.Success);
        }


        /// <summary>
        /// Returns true at once if the source is already enabled, without sending another request
        /// or changing ErrorStatus.
        /// </summary>
        internal Boolean EnableDs(UInt16 nShowUI, Boolean fFeederMode)
        {
            TwRC nRetVal = TwRC.Failure;
            Boolean fRet = false;

            if (m_SrcId.IsDSEnabled)
            {
                return true;
            }

            // nShowUI goes straight into ShowUI. fFeederMode switches the message to
            // EnableDSUIOnly; otherwise EnableDS is sent.
            TW_USERINTERFACE nGuiStruct = new TW_USERINTERFACE();
            nGuiStruct.hParent = m_AppId.ParentHwnd;
            nGuiStruct.ShowUI = nShowUI;

            try
            {
                if (fFeederMode)
                    nRetVal = DSMEntry(m_AppId.Id, m_SrcId.Id,
                        TwDG.Control, TwDAT.UserInterface, TwMsg.EnableDSUIOnly,
                        nGuiStruct);
                else
                    nRetVal = DSMEntry(m_AppId.Id, m_SrcId.Id,
                        TwDG.Control, TwDAT.UserInterface, TwMsg.EnableDS,
                        nGuiStruct);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return false;
            }

            switch (nRetVal)
            {
                case TwRC.Success:
                    m_SrcId.IsDSEnabled = true;
                    fRet = true;
                    break;
                // CheckStatus counts as success only when the status mapping gives Success, for
                // example from a Success condition code. Any other mapped error is stored and
                // false is returned.
                case TwRC.CheckStatus:
                    Gartavan.ImageKit.Error err = GetErrorByTwainReturnCode(nRetVal);
                    if (err != Gartavan.ImageKit.Error.Success)
                    {
                        m_ErrorStatus = err;
                    }
                    else
                    {
                        m_SrcId.IsDSEnabled = true;
                        fRet = true;
                    }
                    break;

                case TwRC.Cancel:
                    m_ErrorStatus = Gartavan.ImageKit.Error.Canceled;
                    break;
                // Failure and any other code are mapped through the source status. Cancel is
                // handled above without a status query.
                default: // TwRc.FAILURE or other
                    m_ErrorStatus = GetErrorByTwainReturnCode(nRetVal);
                    break;
            }

            return fRet;
        }

        internal Boolean DisableDs()
        {
            // Returns false without touching ErrorStatus when the source is not enabled. A failed
            // DisableDS also leaves ErrorStatus unchanged and IsDSEnabled set.
            if (!m_SrcId.IsDSEnabled)
            {
                return false;
            }

            TwRC nRetVal;
            TW_USERINTERFACE nGuiStruct = new TW_USERINTERFACE();
            nGuiStruct.hParent = m_AppId.ParentHwnd;
            nGuiStruct.ShowUI = 255;

            try
            {
                nRetVal = DSMEntry(m_AppId.Id, m_SrcId.Id,
                    TwDG.Control, TwDAT.UserInterface, TwMsg.DisableDS,
                    nGuiStruct);
            }
            catch
            {
                m_ErrorStatus = Gartavan.ImageKit.Error.AccessDSMFile;
                return false;
            }


            if (nRetVal == TwRC.Success)
            {
                m_SrcId.IsDSEnabled = false;
            }

            return (nRetVal == TwRC.Success);
        }

        /// <summary>
        /// Maps a return code for the open source, so the status is asked of the source rather than
        /// the manager.
        /// </summary>
        internal Gartavan.ImageKit.Error GetErrorByTwainReturnCode(TwRC twReturnCode)
        {
            return GetErrorByTwainReturnCode(m_AppId.Id, m_SrcId.Id, twReturnCode);
        }

        /// <summary>
        /// Success short-circuits with no status query. Otherwise the condition code from a Status
        /// Get picks the error. Cancel starts as Canceled and keeps it when the status query fails,
        /// or when it reports Success or a capability code.
        /// </summary>
        private Gartavan.ImageKit.Error GetErrorByTwainReturnCode([In, Out] TwIdentity pOrigin,
            [In, Out] TwIdentity pDest, TwRC twReturnCode)
        {
            TwCC twCcRetVal;
            Gartavan.ImageKit.Error errRetVal = Gartavan.ImageKit.Error.Success;

            TW_STATUS nStatus = new TW_STATUS();
            if (twReturnCode == TwRC.Success)
                return Gartavan.ImageKit.Error.Success;

            if (twReturnCode == TwRC.Cancel)
                errRetVal = Gartavan.ImageKit.Error.Canceled;

            // When the status query itself fails, Cancel still maps to Canceled and every other
            // return code to W32.
            if (DSMEntry(pOrigin, pDest, TwDG.Control, TwDAT.Status, TwMsg.Get, nStatus) != TwRC.Success)
            {
                // get status 호출하면, 취소된 경우에 오류가 발생한다.
                if (twReturnCode == TwRC.Cancel)
                    return errRetVal;

                return Gartavan.ImageKit.Error.W32;
            }

            twCcRetVal = (TwCC)nStatus.ConditionCode;
            switch (twCcRetVal)
            {
                // A Success condition code with any return code other than Cancel gives Success;
                // this is how EnableDs accepts CheckStatus.
                case TwCC.Success: // issued twain 2.1
                    if (twReturnCode != TwRC.Cancel)
                        errRetVal = Gartavan.ImageKit.Error.Success;
                    break;
                case TwCC.LowMemory:
                    errRetVal = Gartavan.ImageKit.Error.NotEnoughMemory;
                    break;
                case TwCC.NoDS:
                    errRetVal = Gartavan.ImageKit.Error.NotFoundScannerDriver;
                    break;
                case TwCC.MaxConnections:
                    errRetVal = Gartavan.ImageKit.Error.OverMaxConnection;
                    break;
                case TwCC.OperationError:
                    errRetVal = Gartavan.ImageKit.Error.NotReady;
                    break;
                // All four capability codes give NotSupportCapability unless the return code was
                // Cancel, which keeps Canceled.
                case TwCC.BadCap:
                case TwCC.CapUnsupported:
                case TwCC.CapBadOperation:
                case TwCC.CapSeqError:
                    if (twReturnCode != TwRC.Cancel)
                        errRetVal = Gartavan.ImageKit.Error.NotSupportCapability;
                    break;
                case TwCC.BadProtocol:
                    errRetVal = Gartavan.ImageKit.Error.BadTwainProtocol;
                    break;
                case TwCC.BadValue:
                    errRetVal = Gartavan.ImageKit.Error.InvalidParameter;
                    break;
                case TwCC.SeqError:
                    errRetVal = Gartavan.ImageKit.Error.SequenceError;
                    break;
                case TwCC.CheckDeviceOnline:
                    errRetVal = Gartavan.ImageKit.Error.CheckScannerDriverInstalled;
                    break;
                case TwCC.PaperJam:
                    errRetVal = Gartavan.ImageKit.Error.PaperJame;
                    break;
                case TwCC.PaperDoubleFeed:
                    errRetVal = Gartavan.ImageKit.Error.PaperDoubleFeed;
                    break;
                // For DR scanners a resolution error is refined through the source's extended
                // error info; other sources map it straight to UnsupportedResolutionOnDevice.
                case TwCC.BadResolution:
                    if (m_IsDrScanner)
                        errRetVal = GetErrorByTwainReturnCode(pOrigin, pDest);
                    else
                        errRetVal = Gartavan.ImageKit.Error.UnsupportedResolutionOnDevice;

                    break;
                case TwCC.FileNotFound:
                    errRetVal = Gartavan.ImageKit.Error.FileNotExist;
                    break;
                case TwCC.NotEmpty:
                    errRetVal = Gartavan.ImageKit.Error.NotEmpty;
                    break;
                case TwCC.FileExists:
                    errRetVal = Gartavan.ImageKit.Error.FileExist;
                    break;
                case TwCC.Denied:
                case TwCC.FileWriteError:
                    errRetVal = Gartavan.ImageKit.Error.NotAccessible;
                    break;
                case TwCC.DamagedCorner:
                    errRetVal = Gartavan.ImageKit.Error.DamagedCorner;
                    break;
                case TwCC.FocusError:
                    errRetVal = Gartavan.ImageKit.Error.FocusError;
                    break;
                case TwCC.DocTooLight:
                    errRetVal = Gartavan.ImageKit.Error.DocumentTooLight;
                    break;
                case TwCC.DocTooDark:
                    errRetVal = Gartavan.ImageKit.Error.DocumentTooDark;
                    break;
                case TwCC.NoMedia:
                    errRetVal = Gartavan.ImageKit.Error.NoMedia;
                    break;
                case TwCC.OutOfPaper:
                    errRetVal = Gartavan.ImageKit.Error.OutOfPaper;
                    break;
                case TwCC.InterLock:
                case TwCC.AdfCoverOpen:
                    errRetVal = Gartavan.ImageKit.Error.OpenCover;
                    break;
                // Condition codes not listed above become W32.
                default:
                    errRetVal = Gartavan.ImageKit.Error.W32;
                    break;
            }

            return errRetVal;
        }

        /// <summary>
        /// Reads the source's extended error structure; if that Get fails the result is W32.
        /// </summary>
        private Gartavan.ImageKit.Error GetErrorByTwainReturnCode([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest)
        {
            CA_ERRORINFO caError = new CA_ERRORINFO();
            Gartavan.ImageKit.Error errRetVal;

            if (DSMEntry(pOrigin, pDest, TwDG.Control, TwDAT.CaErrorCode, TwMsg.Get, caError) != TwRC.Success)
            {
                return Gartavan.ImageKit.Error.W32;
            }

            // The code is split on its high word. When the high word is 0xFFFF, the low word read
            // as signed is the code; otherwise the high word itself is. Example: 0xFFFF0005 gives
            // 5, while 0x00030000 gives 3.
            UInt16 nTmp = (UInt16)(caError.ErrorCode >> 16);
            CaTwEC ecRetVal;
            if (nTmp == 0xFFFF)
                ecRetVal = (CaTwEC)(Int16)caError.ErrorCode;
            else
                ecRetVal = (CaTwEC)(Int16)nTmp;

            switch (ecRetVal)
            {
                case CaTwEC.Cancel:
                    errRetVal = Gartavan.ImageKit.Error.Canceled;
                    break;

                // A zero code means no error and maps to Success, which the resolution branch of
                // the status mapping then returns.
                case 0:
                    errRetVal = Gartavan.ImageKit.Error.Success;
                    break;

                case CaTwEC.NoMem:
                case CaTwEC.ScannerNotEnoughMemory:
                    errRetVal = Gartavan.ImageKit.Error.NotEnoughMemory;
                    break;
                case CaTwEC.NotReady:
                    errRetVal = Gartavan.ImageKit.Error.NotReady;
                    break;
                case CaTwEC.NoPage:
                    errRetVal = Gartavan.ImageKit.Error.OutOfPaper;
                    break;
                // A cover code maps to W32 here, while the cover condition codes in the status
                // mapping give OpenCover.
                case CaTwEC.Cover:
                    errRetVal = Gartavan.ImageKit.Error.W32;
                    break;
                case CaTwEC.Jam:
                    errRetVal = Gartavan.ImageKit.Error.PaperJame;
                    break;
                case CaTwEC.MultiFeed:
                    errRetVal = Gartavan.ImageKit.Error.PaperDoubleFeed;
                    break;
                case CaTwEC.NotFoundLibrary:
                    errRetVal = Gartavan.ImageKit.Error.NotFoundImageLibrary;
                    break;
                case CaTwEC.BadSetup:
                    errRetVal = Gartavan.ImageKit.Error.InvalidParameter;
                    break;
                default:
                    errRetVal = Gartavan.ImageKit.Error.W32;
                    break;
            }
            return errRetVal;
        }

        /// <summary>
        /// Sends a single value given as raw bytes. Null or empty data returns false with nothing
        /// sent.
        /// </summary>
        internal Boolean SetCapabilityOneValue(UInt16 nCap, TwTy twType, Byte[] pItemData)
        {
            if ((pItemData == null) || (pItemData.Length < 1))
                return false;

            IntPtr pContainerOneValueV;
            Int32 nOneContLength;
            // Str32 needs the larger string container; every other type uses the plain one-value
            // container.
            if (twType == TwTy.Str32)
            {
                nOneContLength = Marshal.SizeOf(typeof(TW_ONEVALUESTR32));
            }
            else
            {
                nOneContLength = Marshal.SizeOf(typeof(TW_ONEVALUE));
            }

            // A zero container handle after construction ends with false, and nothing is sent.
            TW_CAPABILITY tmpCap = new TW_CAPABILITY((UInt16)nCap, (UInt16)TwOn.OneValue, nOneContLength);

            if (tmpCap.hContainer == IntPtr.Zero)
                return false;

            pContainerOneValueV = GlobalLock(tmpCap.hContainer);
            // Container layout: ItemType as a 16-bit value at offset 0, item bytes from offset 2.
            // pItemData must fit within the container size chosen above.
            Marshal.WriteInt16(pContainerOneValueV, 0, (Int16)twType);

            Marshal.Copy(pItemData, 0, IntPtr.Add(pContainerOneValueV, 2),
                pItemData.Length);

            GlobalUnlock(tmpCap.hContainer);
            // The container is unlocked before the Set so the source can use it;
            // SetCapabilityContainer frees it whatever the outcome.
            return (SetCapabilityContainer(tmpCap) == TwRC.Success);
        }

        /// <summary>
        /// Writes value at offset 2 in the width its type requires. For any other type only the
        /// type field is written before the Set.
        /// </summary>
        internal Boolean SetCapabilityOneValue(UInt16 nCap, TwTy twType, Int32 value)
        {
            IntPtr pContainerOneValueV;
            TW_CAPABILITY tmpCap = new TW_CAPABILITY((UInt16)nCap, (UInt16)TwOn.OneValue,
                Marshal.SizeOf(typeof(TW_ONEVALUE)));

            if (tmpCap.hContainer == IntPtr.Zero)
                return false;

            pContainerOneValueV = GlobalLock(tmpCap.hContainer);

            Marshal.WriteInt16(pContainerOneValueV, 0, (Int16)twType);
            switch (twType)
            {
                case TwTy.Int8:
                case TwTy.UInt8:
                    // Narrow types keep the low bits of value. Example: 300 sent as UInt8 becomes
                    // 44, and 70000 sent as UInt16 becomes 4464.
                    Marshal.WriteByte(pContainerOneValueV, 2, (Byte)value);
                    break;
                case TwTy.Int16:
                case TwTy.UInt16:
                case TwTy.Bool:
                    Marshal.WriteInt16(pContainerOneValueV, 2, (Int16)value);
                    break;
                case TwTy.Int32:
                case TwTy.UInt32:
                    Marshal.WriteInt32(pContainerOneValueV, 2, (Int32)value);
                    break;
                // Fix32 writes value unchanged as 32 bits, so the caller passes an already packed
                // fixed-point value with the whole part in the low 16 bits.
                case TwTy.Fix32:
                    Marshal.WriteInt32(pContainerOneValueV, 2, (Int32)value);
                    break;
                default:
                    break;
            }

            GlobalUnlock(tmpCap.hContainer);
            return (SetCapabilityContainer(tmpCap) == TwRC.Success);
        }

        internal Boolean SetCapabilityOneValue(UInt16 nCap, TwTy twType, TW_FIX32 value)
        {
            IntPtr pContainerOneValueV;
            TW_CAPABILITY tmpCap = new TW_CAPABILITY((UInt16)nCap, (UInt16)TwOn.OneValue,
                Marshal.SizeOf(typeof(TW_ONEVALUE)));

            if (tmpCap.hContainer == IntPtr.Zero)
                return false;

            pContainerOneValueV = GlobalLock(tmpCap.hContainer);
            // Type, whole and fraction go in as three 16-bit values at offsets 0, 2 and 4, the
            // one-value layout for a TW_FIX32 item. Example: 1.5 is Whole 1, Frac 32768, and the
            // cast to Int16 keeps that bit pattern.
            Int16[] twf32Value = {(Int16)twType, value.Whole, (Int16)value.Frac};
            Marshal.Copy(twf32Value, 0, pContainerOneValueV, 3);
            GlobalUnlock(tmpCap.hContainer);
            return (SetCapabilityContainer(tmpCap) == TwRC.Success);
        }

        internal Boolean SetCapabilityRange(TwCap twCap, TwTy twType, UInt32 nMinValue, UInt32 nMaxValue,
            UInt32 nStepSize)
        {
            IntPtr pItemDataRange;
            TW_CAPABILITY tmpCap = new TW_CAPABILITY((UInt16)twCap, (UInt16)TwOn.Range,
                Marshal.SizeOf(typeof(TW_RANGE)));
            if (tmpCap.hContainer == IntPtr.Zero)
                return false;

            // Writes the type at offset 0, then min, max and step as 32-bit values at offsets 2, 6
            // and 10; the default and current fields are not written by this method.
            pItemDataRange = GlobalLock(tmpCap.hContainer);

            Marshal.WriteInt16(pItemDataRange, 0, (Int16)twType);
            Int32[] iRangeData = {(Int32)nMinValue, (Int32)nMaxValue, (Int32)nStepSize};
            Marshal.Copy(iRangeData, 0, IntPtr.Add(pItemDataRange, 2), 3);
            GlobalUnlock(tmpCap.hContainer);
            return (SetCapabilityContainer(tmpCap) == TwRC.Success);
        }

        /// <summary>
        /// Takes ownership of the container. It is freed in finally and the handle zeroed whether
        /// the Set succeeds, fails or throws, so callers must not unlock or free it again.
        /// </summary>
        internal TwRC SetCapabilityContainer([In, Out] TW_CAPABILITY pContainer)
        {
            TwRC nRet = TwRC.Failure;
            try
            {
                nRet = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Control, TwDAT.Capability,
                    TwMsg.Set, pContainer);
            }
            finally
            {
                GlobalFree(pContainer.hContainer);
                pContainer.hContainer = IntPtr.Zero;
            }
            return nRet;
        }

        /// <summary>
        /// Reads one item from whatever container the source returns. Array gives its first item,
        /// or its last for ICAP_IMAGEDATASET. Enumeration and Range give the current item, or the
        /// default for GetDefault. OneValue gives its single item.
        /// </summary>
        internal Byte[] GetCapabilityOneValue(UInt16 nCap, TwMsg msg)
        {
            TW_CAPABILITY pCapItem = new TW_CAPABILITY();
            if (!GetCapability(nCap, TwOn.OneValue, msg, pCapItem))
                return null;

            IntPtr pOneContainer;
            Byte[] OneItem = null;
            pOneContainer = GlobalLock(pCapItem.hContainer);

            TwTy nCondeContType;
            Int32 nItemTypeSize;
            // The item type sits at offset 0 in every container kind, so it is read before the
            // kind is known.
            nCondeContType = (TwTy)Marshal.ReadInt16(pOneContainer);
            nItemTypeSize = TwainType.SizeOfTwType(nCondeContType);
            switch ((TwOn)pCapItem.ConType)
            {
                case TwOn.Array:
                    // Array layout: count at offset 2, items from 6. Example: four 4-byte items
                    // for ICAP_IMAGEDATASET put the last one at 6 + 3 × 4 = 18. An empty array
                    // leaves the result null.
                    Int32 arrayNumItems = Marshal.ReadInt32(pOneContainer, 2);
                    if (arrayNumItems > 0)
                    {
                        if (nCap == ICAP_IMAGEDATASET)
                        {
                            OneItem =
                                TwainMemory.ByteArrayFromIntPtr(nItemTypeSize,
                                    pOneContainer, 6 + (arrayNumItems - 1) * nItemTypeSize);
                        }
                        else
                            OneItem = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pOneContainer, 6);
                    }
                    break;

                case TwOn.Enumeration:
                    // Enumeration layout: count at 2, current index at 6, default index at 10,
                    // items from 14. Example: 2-byte items with current index 3 are read from 14 +
                    // 6 = 20. The index is used as the source reports it.
                    Int32 CurrentIndex = Marshal.ReadInt32(pOneContainer, 6);
                    Int32 DefaultIndex = Marshal.ReadInt32(pOneContainer, 10);
                    if (msg == TwMsg.GetDefault)
                    {
                        OneItem = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pOneContainer,
                            14 + (DefaultIndex * nItemTypeSize));
                    }
                    else
                        OneItem = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pOneContainer,
                            14 + (CurrentIndex * nItemTypeSize));
                    break;

                case TwOn.OneValue:
                    OneItem = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pOneContainer, 2);
                    break;

                // Range layout: min, max, step, default and current at offsets 2, 6, 10, 14 and
                // 18. GetDefault therefore reads 14, and any other message reads 18.
                case TwOn.Range:
                    if (msg == TwMsg.GetDefault)
                    {
                        OneItem = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pOneContainer, 14);
                    }
                    else
                    {
                        OneItem = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pOneContainer, 18);
                    }
                    break;
            }

            // 문자형 처리 (예: AnsiString)
            switch (nCondeContType)
            {
                // String items are cut at their first zero byte and Uni512 items at their first
                // zero 16-bit unit, so callers get text without padding.
                case TwTy.Str32:
                case TwTy.Str64:
                case TwTy.Str128:
                case TwTy.Str255:
                case TwTy.Str1024:
                    RemoveHardNull(ref OneItem);
                    break;
                case TwTy.Uni512:
                    RemoveHardNull(ref OneItem, nItemTypeSize);
                    break;
                default:
                    break;
            }

            // container 처리
            GlobalUnlock(pCapItem.hContainer);
            // The container returned by the Get is released here, after the item has been taken
            // out of it.
            GlobalFree(pCapItem.hContainer);
            pCapItem.hContainer = IntPtr.Zero;

            return OneItem;
        }

        /// <summary>
        /// Same container walk as the byte version, but converts the chosen item to Int32 and
        /// reports the item type through twType. An empty array leaves value unchanged yet still
        /// returns true.
        /// </summary>
        internal Boolean GetCapabilityOneValue(UInt16 nCap, TwMsg msg, ref TwTy twType, ref Int32 value)
        {
            TW_CAPABILITY pCapItem = new TW_CAPABILITY();
            if (!GetCapability(nCap, TwOn.OneValue, msg, pCapItem))
                return false;

            IntPtr pOneContainer;
            pOneContainer = GlobalLock(pCapItem.hContainer);

            TwTy nCondeContType;
            nCondeContType = (TwTy)Marshal.ReadInt16(pOneContainer);
            twType = nCondeContType;

            switch ((TwOn)pCapItem.ConType)
            {
                case TwOn.Array:
                    Int32 arrayNumItems = Marshal.ReadInt32(pOneContainer, 2);
                    if (arrayNumItems > 0)
                    {
                        Int32 nItemTypeSizeTmp = TwainType.SizeOfTwType(nCondeContType);
                        if (nCap == ICAP_IMAGEDATASET)
                        {
                            value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer,
                                6 + (arrayNumItems - 1) * nItemTypeSizeTmp);
                        }
                        else
                        {
                            value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer, 6);
                        }
                    }
                    break;

                case TwOn.Enumeration:
                    Int32 CurrentIndex = Marshal.ReadInt32(pOneContainer, 6);
                    Int32 DefaultIndex = Marshal.ReadInt32(pOneContainer, 10);
                    Int32 nItemTypeSize = TwainType.SizeOfTwType(nCondeContType);
                    if (msg == TwMsg.GetDefault)
                    {
                        value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer,
                            14 + (DefaultIndex * nItemTypeSize));
                    }
                    else
                        value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer,
                            14 + (CurrentIndex * nItemTypeSize));
                    break;

                case TwOn.OneValue:
                    value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer, 2);
                    break;

                case TwOn.Range:
                    if (msg == TwMsg.GetDefault)
                    {
                        value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer, 14);
                    }
                    else
                    {
                        value = TwainMemory.ExtractTypeFromIntPtr(nCondeContType, pOneContainer, 18);
                    }

                    break;
            }

            GlobalUnlock(pCapItem.hContainer);
            GlobalFree(pCapItem.hContainer);
            pCapItem.hContainer = IntPtr.Zero;

            return true;
        }

        /// <summary>
        /// twType starts as Int16 only because a ref argument needs a value; the callee overwrites
        /// it with the container's item type.
        /// </summary>
        internal Boolean GetCapabilityOneValue(UInt16 nCap, TwMsg msg, ref Int32 value)
        {
            TwTy twType = TwTy.Int16;
            return GetCapabilityOneValue(nCap, msg, ref twType, ref value);
        }

        /// <summary>
        /// Converts the chosen item to TW_FIX32 using the same offsets as the other one-value
        /// readers. It does no string trimming, and an empty array leaves value unchanged.
        /// </summary>
        internal Boolean GetCapabilityOneValue(UInt16 nCap, TwMsg msg, ref TW_FIX32 value)
        {
            TW_CAPABILITY pCapItem = new TW_CAPABILITY();
            if (!GetCapability(nCap, TwOn.OneValue, msg, pCapItem))
                return false;

            IntPtr pOneContainer;
            pOneContainer = GlobalLock(pCapItem.hContainer);
            Int32 nItemTypeSize;
            TwTy nCondeContType;
            nCondeContType = (TwTy)Marshal.ReadInt16(pOneContainer);
            switch ((TwOn)pCapItem.ConType)
            {
                case TwOn.Array:
                    Int32 arrayNumItems = Marshal.ReadInt32(pOneContainer, 2);
                    if (arrayNumItems > 0)
                    {
                        nItemTypeSize = TwainType.SizeOfTwType(nCondeContType);
                        if (nCap == ICAP_IMAGEDATASET)
                        {
                            value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer,
                                6 + (arrayNumItems - 1) * nItemTypeSize);
                        }
                        else
                        {
                            value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer, 6);
                        }
                    }
                    break;
                case TwOn.Enumeration:
                    Int32 CurrentIndex = Marshal.ReadInt32(pOneContainer, 6);
                    Int32 DefaultIndex = Marshal.ReadInt32(pOneContainer, 10);
                    nItemTypeSize = TwainType.SizeOfTwType(nCondeContType);
                    if (msg == TwMsg.GetDefault)
                    {
                        value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer,
                            14 + (DefaultIndex * nItemTypeSize));
                    }
                    else
                        value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer,
                            14 + (CurrentIndex * nItemTypeSize));
                    break;
                case TwOn.OneValue:
                    value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer, 2);
                    break;

                case TwOn.Range:
                    if (msg == TwMsg.GetDefault)
                    {
                        value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer, 14);
                    }
                    else
                    {
                        value = TwainMemory.FIXToTW_FIX32(nCondeContType, pOneContainer, 18);
                    }

                    break;
            }

            GlobalUnlock(pCapItem.hContainer);
            GlobalFree(pCapItem.hContainer);
            pCapItem.hContainer = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Reads the capability through the private TW_RANGE reader and converts each raw 32-bit
        /// field with TwainType.ExtractTypeFromUInt32, using the range's item type.
        /// </summary>
        internal Boolean GetCapability(UInt16 nCap, ref Int32 pConType, ref CapabilityRange pCapRange)
        {
            TW_RANGE twRange;
            twRange = new TW_RANGE();

            if (!GetCapability(nCap, ref pConType, ref twRange))
                return false;

            pCapRange.minValue = TwainType.ExtractTypeFromUInt32(twRange.MinValue, (TwTy)twRange.ItemType);
            pCapRange.maxValue = TwainType.ExtractTypeFromUInt32(twRange.MaxValue, (TwTy)twRange.ItemType);
            pCapRange.step = TwainType.ExtractTypeFromUInt32(twRange.StepSize, (TwTy)twRange.ItemType);
            pCapRange.defValue = TwainType.ExtractTypeFromUInt32(twRange.DefaultValue, (TwTy)twRange.ItemType);
            pCapRange.curValue = TwainType.ExtractTypeFromUInt32(twRange.CurrentValue, (TwTy)twRange.ItemType);
            return true;
        }

        /// <summary>
        /// Every capability read goes through here. ConType is sent as a hint, and the handle is
        /// cleared so that a non-zero handle afterwards can only come from the source. Success
        /// needs both TwRC.Success and a container; on true the caller owns the container and must
        /// unlock and free it.
        /// </summary>
        internal Boolean GetCapability(UInt16 nCap, TwOn type, TwMsg msg, [In, Out] TW_CAPABILITY pItem)
        {
            pItem.CapId = nCap;
            pItem.ConType = (UInt16)type;
            pItem.hContainer = IntPtr.Zero;
            if (DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Control, TwDAT.Capability, msg, pItem) !=
                TwRC.Success)
            {
                return false;
            }
            return (pItem.hContainer != IntPtr.Zero);
        }

        /// <summary>
        /// Short form that requests an enumeration container.
        /// </summary>
        internal float[] GetCapabilityFloats(UInt16 nCap, ref Int32 pConType, ref Int32 pusSelectIndex,
            ref Int32 pusDefaultIndex)
        {
            return GetCapabilityFloats(nCap, TwOn.Enumeration, ref pConType,
                ref pusSelectIndex, ref pusDefaultIndex);
        }

        /// <summary>
        /// Returns every item as a float, together with the returned container kind and the
        /// selected and default positions within the returned array.
        /// </summary>
        internal float[] GetCapabilityFloats(UInt16 nCap, TwOn type, ref Int32 pConType,
            ref Int32 pusSelectIndex,
            ref Int32 pusDefaultIndex)
        {
            UInt32 nNumItems = 0;
            TW_CAPABILITY twCapability = new TW_CAPABILITY();

            if (!GetCapability(nCap, type, TwMsg.Get, twCapability))
            {
                return null;
            }

            Int32 nItemTypeSize;
            float[] aData = null;
            IntPtr pointer;
            pointer = GlobalLock(twCapability.hContainer);
            TwTy iContainerType;
            iContainerType = (TwTy)Marshal.ReadInt16(pointer);
            nItemTypeSize = TwainType.SizeOfTwType(iContainerType);
            switch ((TwOn)twCapability.ConType)
            {
                case TwOn.Array:
                    nNumItems = (UInt32)Marshal.ReadInt32(pointer, 2);
                    if (nNumItems > 0)
                    {
                        aData = new float[(Int32)nNumItems];
                        for (UInt32 i = 0; i < nNumItems; i++)
                        {
                            aData[i] = TwainMemory.FloatFromIntPtr(iContainerType, pointer, 6 + ((Int32)i * nItemTypeSize));
                        }
                    }

                    // Arrays have no current or default position, so both are reported as 0.
                    pusSelectIndex = pusDefaultIndex = 0;
                    break;

                case TwOn.Enumeration:
                    nNumItems = (UInt32)Marshal.ReadInt32(pointer, 2);

                    pusSelectIndex = Marshal.ReadInt32(pointer, 6);
                    pusDefaultIndex = Marshal.ReadInt32(pointer, 10);
                    if (nNumItems > 0)
                    {
                        aData = new float[(Int32)nNumItems];
                        for (UInt32 i = 0; i < nNumItems; i++)
                        {
                            aData[i] = TwainMemory.FloatFromIntPtr(iContainerType, pointer, 14 + ((Int32)i * nItemTypeSize));
                        }
                    }
                    break;

                case TwOn.OneValue:
                    aData = new float[1];
                    aData[0] = TwainMemory.FloatFromIntPtr(iContainerType, pointer, 2);
                    pusSelectIndex = pusDefaultIndex = 0;
                    break;

                // A range comes back as five floats in the order min, max, step, default, current,
                // so default sits at index 3 and current at index 4.
                case TwOn.Range:
                    aData = new float[5];
                    var arrangeData = new Int32[5];
                    Marshal.Copy(IntPtr.Add(pointer, 2), arrangeData, 0, 5);
                    for (var i = 0; i < 5; i++)
                        aData[i] = TwainType.ExtractTypeFromUInt32((UInt32)arrangeData[i], iContainerType);
                    pusDefaultIndex = 3;
                    pusSelectIndex = 4;
                    break;
            }

            // 리턴 값
            pConType = twCapability.ConType;

            // pConType reports the container the source actually returned, which can differ from
            // the kind requested.
            GlobalUnlock(twCapability.hContainer);
            GlobalFree(twCapability.hContainer);
            twCapability.hContainer = IntPtr.Zero;
            return aData;
        }

        /// <summary>
        /// Reads string items as text: each fixed-size item is cut at its first zero byte and
        /// decoded with the default code page. A range container yields null.
        /// </summary>
        internal String[] GetCapability(UInt16 nCap, ref Int32 pConType, ref Int32 pusSelectIndex,
            ref Int32 pusDefaultIndex)
        {
            TW_CAPABILITY twCapability = new TW_CAPABILITY();

            if (!GetCapability(nCap, TwOn.Enumeration, TwMsg.Get, twCapability))
            {
                return null;
            }

            Int32 nItemTypeSize;
            UInt32 nNumItems;
            String[] strData = null;
            var pointer = GlobalLock(twCapability.hContainer);
            nItemTypeSize = TwainType.SizeOfTwType((TwTy)Marshal.ReadInt16(pointer));
            Byte[] pbyTemp;
            switch ((TwOn)twCapability.ConType)
            {
                case TwOn.Array:
                    nNumItems = (UInt32)Marshal.ReadInt32(pointer, 2);
                    if (nNumItems > 0)
                    {
                        strData = new String[(Int32)nNumItems];
                        for (UInt32 i = 0; i < nNumItems; i++)
                        {
                            // Items follow the array header at offset 6. Example: 34-byte items
                            // put item 2 at 6 + 2 × 34 = 74.
                            pbyTemp = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pointer, 6 + ((Int32)i * nItemTypeSize));
                            strData[i] = ProtocolStringToString(pbyTemp);
                        }
                    }

                    pusSelectIndex = pusDefaultIndex = 0;
                    break;

                case TwOn.Enumeration:
                    nNumItems = (UInt32)Marshal.ReadInt32(pointer, 2);
                    pusSelectIndex = Marshal.ReadInt32(pointer, 6);
                    pusDefaultIndex = Marshal.ReadInt32(pointer, 10);
                    if (nNumItems > 0)
                    {
                        strData = new String[(Int32)nNumItems];
                        for (UInt32 i = 0; i < nNumItems; i++)
                        {
                            pbyTemp = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pointer, 14 + ((Int32)i * nItemTypeSize));
                            strData[i] = ProtocolStringToString(pbyTemp);
                        }
                    }

                    break;

                case TwOn.OneValue:
                    strData = new String[1];
                    pbyTemp = TwainMemory.ByteArrayFromIntPtr(nItemTypeSize, pointer, 2);
                    strData[0] = ProtocolStringToString(pbyTemp);
                    pusSelectIndex = pusDefaultIndex = 0;
                    break;

                case TwOn.Range:
                    break;
            }

            // 리턴 값
            pConType = twCapability.ConType;

            GlobalUnlock(twCapability.hContainer);
            GlobalFree(twCapability.hContainer);
            twCapability.hContainer = IntPtr.Zero;
            return strData;
        }

        /// <summary>
        /// Integer variant that OpenSrc uses for the supported capability list. Both indices are
        /// reset to 0 first, and punConType is 0 on failure.
        /// </summary>
        internal Int32[] GetCapability(UInt16 nCap, ref UInt16 punConType, ref UInt32 pnCurrentIndex,
            ref UInt32 pnDefaultIndex)
        {
            TW_CAPABILITY twCapability = new TW_CAPABILITY();
            pnCurrentIndex = pnDefaultIndex = 0;

            if (!GetCapability(nCap, TwOn.Enumeration, TwMsg.Get, twCapability))
            {
                punConType = 0;
                return null;
            }

            Int32 nNumItems;
            Int32 nItemTypeSize;
            Int32[] unData = null;
            IntPtr pointer;
            TwTy twType;

            pointer = GlobalLock(twCapability.hContainer);
            twType  = (TwTy)Marshal.ReadInt16(pointer);
            nItemTypeSize = TwainType.SizeOfTwType(twType);

            switch ((TwOn)twCapability.ConType)
            {
                case TwOn.Array:
                    nNumItems = Marshal.ReadInt32(pointer, 2);

                    if (nNumItems > 0)
                    {
                        unData = new Int32[nNumItems];

                        for (Int32 i = 0; i < nNumItems; i++)
                        {
                            unData[i] = TwainMemory.ExtractTypeFromIntPtr(twType, pointer, 6 + (i * nItemTypeSize)); 
                        }
                    }

                    break;

                case TwOn.Enumeration:
                    nNumItems = Marshal.ReadInt32(pointer, 2);

                    // The current and default indices are read only when the enumeration has
                    // items, so an empty one reports 0 for both and returns null.
                    if (nNumItems > 0)
                    {
                        pnCurrentIndex = (UInt32)Marshal.ReadInt32(pointer, 6);
                        pnDefaultIndex = (UInt32)Marshal.ReadInt32(pointer, 10);

                        unData = new Int32[nNumItems];
                        for (Int32 i = 0; i < nNumItems; i++)
                        {
                            unData[i] = TwainMemory.ExtractTypeFromIntPtr(twType, pointer, 14 + (i * nItemTypeSize));
                        }
                    }

                    break;

                case TwOn.OneValue:
                    unData = new Int32[1];

                    unData[0] = TwainMemory.ExtractTypeFromIntPtr(twType, pointer, 2);

                    break;

                case TwOn.Range:
                    unData = new Int32[5]; // [minVal][MaxVal][StepSize][DefaultVal][CurrentVal]

                    Marshal.Copy(IntPtr.Add(pointer, 2), unData, 0, 5);
                    
                    // Only Fix32 ranges are converted; every other item type keeps the raw 32-bit
                    // values copied from the container.
                    if (twType == TwTy.Fix32)
                    {
                        for (Int32 i = 0; i < 5; i++)
                        {
                            unData[i] = (Int32)TwainType.ExtractTypeFromUInt32((UInt32)unData[i], twType);
                        }
                    }

                    // These are positions in the five-element array, not values: current at 4,
                    // default at 3.
                    pnCurrentIndex = 4;
                    pnDefaultIndex = 3;

                    break;
            }

            // 리턴 값
            punConType = twCapability.ConType;

            GlobalUnlock(twCapability.hContainer);
            GlobalFree(twCapability.hContainer);
            twCapability.hContainer = IntPtr.Zero;
            return unData;
        }


        /// <summary>
        /// Builds an array container sized as the TW_ARRAY header plus nArrayDataLength items of
        /// the type's size, then sends it. Example: 3 UInt16 items add 6 bytes. pArrayData must
        /// hold at least nArrayDataLength entries.
        /// </summary>
        internal bool SetCapabilityArray(UInt16 nCap, TwTy twType, Int32[] pArrayData, Int32 nArrayDataLength)
        {
            IntPtr pContainerArrayV;
            Int32 nItemTypeSize = TwainType.SizeOfTwType(twType);
            TW_CAPABILITY tmpCap = new TW_CAPABILITY((UInt16)nCap, (UInt16)TwOn.Array,
                Marshal.SizeOf(typeof(TW_ARRAY)) + (nItemTypeSize * nArrayDataLength));

            if (tmpCap.hContainer == IntPtr.Zero)
                return false;

            pContainerArrayV = GlobalLock(tmpCap.hContainer);
            Marshal.WriteInt16(pContainerArrayV, 0, (Int16)twType);
            // With null data or a zero length only the type is written, and the count field is not
            // written.
            if ((pArrayData != null) && (nArrayDataLength > 0))
            {
                Marshal.WriteInt32(pContainerArrayV, 2, nArrayDataLength);

                // Narrow types are truncated element by element into a temporary array and copied
                // at offset 6. Int32 and UInt32 copy straight from pArrayData. Any other type,
                // Fix32 included, gets the count but no items.
                switch (twType)
                {
                    case TwTy.Int8:
                    case TwTy.UInt8:
                        Byte[] pArray = new Byte[nArrayDataLength];
                        for (Int32 i = 0; i < nArrayDataLength; i++)
                        {
                            pArray[i] = (Byte)pArrayData[i];
                        }
                        Marshal.Copy(pArray, 0, IntPtr.Add(pContainerArrayV, 6),
                            nArrayDataLength);
                        break;

                    case TwTy.Int16:
                    case TwTy.UInt16:
                    case TwTy.Bool:
                        Int16[] pTwIntArray = new Int16[nArrayDataLength];
                        for (Int32 i = 0; i < nArrayDataLength; i++)
                        {
                            pTwIntArray[i] = (Int16)pArrayData[i];
                        }
                        Marshal.Copy(pTwIntArray, 0, IntPtr.Add(pContainerArrayV, 6),
                            nArrayDataLength);
                        break;

                    case TwTy.Int32:
                    case TwTy.UInt32:
                        Marshal.Copy(pArrayData, 0, IntPtr.Add(pContainerArrayV, 6),
                            nArrayDataLength);
                        break;

                    default:
                        break;
                }
            }

            GlobalUnlock(tmpCap.hContainer);
            // Ownership of the container passes to SetCapabilityContainer, which frees it.
            return (SetCapabilityContainer(tmpCap) == TwRC.Success);
        }

        internal bool ResetCapability(UInt16 nCap)
        {
            // Reset lets the source choose the container, so TWON_DONTCARE16 is sent. Any
            // container it returns is freed without being read.
            TW_CAPABILITY tmpCap = new TW_CAPABILITY(nCap, TWON_DONTCARE16);
            if (DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Control, TwDAT.Capability, TwMsg.Reset,
                    tmpCap) !=
                TwRC.Success)
            {
                return false;
            }

            if (tmpCap.hContainer != IntPtr.Zero)
            {
                GlobalFree(tmpCap.hContainer);
                tmpCap.hContainer = IntPtr.Zero;
            }
            return true;
        }

        /// <summary>
        /// Fills a TW_RANGE from any container kind, so range readers accept all four kinds.
        /// </summary>
        private Boolean GetCapability(UInt16 nCap, ref Int32 pConType, ref TW_RANGE pRange)
        {
            TW_CAPABILITY twCapability = new TW_CAPABILITY();
            if (!GetCapability(nCap, TwOn.Range, TwMsg.Get, twCapability))
            {
                pConType = 0;
                return false;
            }

            IntPtr pointer = GlobalLock(twCapability.hContainer);
            switch ((TwOn)twCapability.ConType)
            {
                // For arrays and enumerations only ItemType and MaxValue are set. MaxValue takes
                // the value read at offset 2 with the item type, the position that holds the item
                // count in these layouts.
                case TwOn.Array:
                case TwOn.Enumeration:
                    pRange.ItemType = (UInt16)Marshal.ReadInt16(pointer);
                    pRange.MaxValue = (UInt32)TwainMemory.ExtractTypeFromIntPtr((TwTy)pRange.ItemType, pointer, 2);
                    break;

                // A single value becomes both current and default; min, max and step keep what the
                // caller passed in.
                case TwOn.OneValue:
                    pRange.ItemType = (UInt16)Marshal.ReadInt16(pointer);
                    UInt32 nValue = (UInt32)TwainMemory.ExtractTypeFromIntPtr((TwTy)pRange.ItemType, pointer, 2);
                    pRange.CurrentValue = nValue;
                    pRange.DefaultValue = nValue;
                    break;

                case TwOn.Range:
                    // A range container is copied whole, so TW_RANGE must match the container
                    // layout byte for byte.
                    pRange = (TW_RANGE)Marshal.PtrToStructure(pointer, typeof(TW_RANGE));
                    break;
            }

            pConType = twCapability.ConType;

            GlobalUnlock(twCapability.hContainer);
            GlobalFree(twCapability.hContainer);
            twCapability.hContainer = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Decodes bytes up to the first zero with the default code page, and null gives an empty
        /// string. A zero at index 0, or no zero at all, decodes the whole buffer, padding
        /// included.
        /// </summary>
        private String ProtocolStringToString(Byte[] pbyData)
        {
            if (pbyData == null)
                return "";

            Int32 nNullIndex = Array.IndexOf<Byte>(pbyData, (Byte)0);
            if (nNullIndex > 0)
                return Encoding.Default.GetString(pbyData, 0, nNullIndex);

            return Encoding.Default.GetString(pbyData, 0, pbyData.Length);
        }

        /// <summary>
        /// Shortens the array to end before the first zero byte; an array without one, or one that
        /// starts with zero, is left as it is.
        /// </summary>
        private void RemoveHardNull(ref Byte[] pbyData)
        {
            if (pbyData == null)
                return;

            Int32 nNullIndex = Array.IndexOf<Byte>(pbyData, (Byte)0);
            if (nNullIndex > 0)
                Array.Resize<Byte>(ref pbyData, nNullIndex);
        }

        /// <summary>
        /// UTF-16 form: reinterprets nByteLength bytes as chars and cuts at the first zero char.
        /// Example: the bytes of "AB" followed by a zero char give nNullIndex 2 and a 4-byte
        /// result. nByteLength must not exceed the array length.
        /// </summary>
        private void RemoveHardNull(ref Byte[] pbyData, Int32 nByteLength)
        {
            if (pbyData == null)
                return;

            Char[] chData = new Char[nByteLength / 2];
            Buffer.BlockCopy(pbyData, 0, chData, 0, nByteLength);
            Int32 nNullIndex = Array.IndexOf<Char>(chData, '\0');
            if (nNullIndex > 0)
                Array.Resize<Byte>(ref pbyData, nNullIndex * 2);
        }

        //이미지 정보 설정 및 가져오기
        internal TwRC GetImageLayout(ref TW_FRAME pFrame)
        {
            // Copies the frame out on Success or CheckStatus and leaves pFrame unchanged
            // otherwise; the raw return code goes back to the caller.
            TwRC nRet;
            TW_IMAGELAYOUT pGetStruc = new TW_IMAGELAYOUT();
            //Get
            nRet = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Image, TwDAT.ImageLayout, TwMsg.Get,
                pGetStruc);

            if (nRet == TwRC.Success || nRet == TwRC.CheckStatus)
            {
                pFrame = pGetStruc.Frame;
            }
            return nRet;
        }

        /// <summary>
        /// With fMapUnit, the four edges are converted from float to TW_FIX32. Without it, the
        /// source's default layout is read first and sent back. Both paths then set the document,
        /// page and frame numbers to 1 before the Set.
        /// </summary>
        internal Boolean SetImageLayout(Single fLeft, Single fTop, Single fRight, Single fBottom, Boolean fMapUnit)
        {
            TwRC nRet;
            TW_IMAGELAYOUT pSetStruc = new TW_IMAGELAYOUT();
            //set
            if (fMapUnit == true)
            {
                TW_FIX32 fixedNum;
                fixedNum = new TW_FIX32();
                fixedNum.InitFromFloat(fLeft);
                pSetStruc.Frame.Left = fixedNum;
                fixedNum.InitFromFloat(fTop);
                pSetStruc.Frame.Top = fixedNum;
                fixedNum.InitFromFloat(fRight);
                pSetStruc.Frame.Right = fixedNum;
                fixedNum.InitFromFloat(fBottom);
                pSetStruc.Frame.Bottom = fixedNum;
            }
            else
            {
                nRet = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Image, TwDAT.ImageLayout, TwMsg.GetDefault,
                    pSetStruc);
            }
            pSetStruc.DocumentNumber = 1;
            pSetStruc.PageNumber = 1;
            pSetStruc.FrameNumber = 1;

            nRet = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Image, TwDAT.ImageLayout, TwMsg.Set,
                pSetStruc);
            // CheckStatus also counts as success, since under TWAIN it means the source accepted
            // the layout with its own adjustments.
            if (nRet == TwRC.Success || nRet == TwRC.CheckStatus)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a caller-supplied frame with document, page and frame numbers 1; all other layout
        /// fields keep their constructed values.
        /// </summary>
        internal Boolean SetImageLayout(TW_FRAME pFrame)
        {
            TwRC nRet;
            TW_IMAGELAYOUT pSetStruc = new TW_IMAGELAYOUT();
            //set
            pSetStruc.Frame.Left = pFrame.Left;
            pSetStruc.Frame.Top = pFrame.Top;
            pSetStruc.Frame.Right = pFrame.Right;
            pSetStruc.Frame.Bottom = pFrame.Bottom;

            pSetStruc.DocumentNumber = 1;
            pSetStruc.PageNumber = 1;
            pSetStruc.FrameNumber = 1;
            nRet = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Image, TwDAT.ImageLayout, TwMsg.Set,
                pSetStruc);
            if (nRet == TwRC.Success || nRet == TwRC.CheckStatus)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 지정한 값이 지원되는 캐퍼빌리티 목록에 있는지 확인한다.
        /// </summary>
        /// <param name="nCap"></param>
        /// <returns>목록이 없으면 -1, 있으면 1, 없으면 0</returns>
        internal Int32 QuerySupport(Int32 nCap)
        {
            // Tri-state answer. A null list gives -1, so support is unknown. Example: with the
            // list {10, 20}, asking 20 gives 1 and asking 30 gives 0.
            if (pSupportedCapabilityList == null)
            {
                return -1;
            }

            Int32 nRet = 0;
            if (Array.IndexOf(pSupportedCapabilityList, nCap) != -1)
            {
                nRet = 1;
            }
            return nRet;
        }

        internal IntPtr GlobalAlloc(UInt32 nBytes)
        {
            // Prefers the manager's allocator when the entry point supplied one. The Win32
            // fallback returns a movable, zero-filled handle, so the memory must be locked before
            // use.
            if (m_EntryPoint.MemAllocate != null)
            {
                return m_EntryPoint.MemAllocate(nBytes);
            }
            return NativeMethods.GlobalAlloc(GMEM_MOVEABLE | GMEM_ZEROINIT, nBytes);
        }

        internal void GlobalFree(IntPtr hMem)
        {
            // Free, lock and unlock make the same choice between callback and Win32, checked anew
            // on each call.
            if (m_EntryPoint.MemFree != null)
            {
                m_EntryPoint.MemFree(hMem);
                return;
            }
            NativeMethods.GlobalFree(hMem);
        }

        internal IntPtr GlobalLock(IntPtr hMem)
        {
            if (m_EntryPoint.MemLock != null)
            {
                return m_EntryPoint.MemLock(hMem);
            }
            return NativeMethods.GlobalLock(hMem);
        }

        internal void GlobalUnlock(IntPtr hMem)
        {
            if (m_EntryPoint.MemUnlock != null)
            {
                m_EntryPoint.MemUnlock(hMem);
                return;
            }
            NativeMethods.GlobalUnlock(hMem);
        }

        /// <summary>
        /// Reads the source's custom data blob and writes it to strDest, replacing any existing
        /// file. An empty path returns CreateOrOpenDestFile before any request is made.
        /// </summary>
        internal Gartavan.ImageKit.Error FileSrcToDest(String strDest)
        {
            if (String.IsNullOrEmpty(strDest))
            {
                return Gartavan.ImageKit.Error.CreateOrOpenDestFile;
            }

            TwRC nRetVal = TwRC.Failure;
            TW_CUSTOMDSDATA pDsData = new TW_CUSTOMDSDATA();
            Gartavan.ImageKit.Error retVal = Gartavan.ImageKit.Error.Success;
            try
            {
                nRetVal = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Control, TwDAT.CustomDsData, TwMsg.Get,
                    pDsData);
            }
            finally
            {
                // This runs in finally. If the request throws, nRetVal is still Failure and an
                // error is mapped, but the exception then leaves the method and that value is
                // discarded.
                if (nRetVal != TwRC.Success)
                    retVal = GetErrorByTwainReturnCode(TwRC.Failure);
                else
                {
                    // The blob handle from the source is copied into a managed buffer of
                    // InfoLength bytes and freed before the file is opened, so it is released
                    // whatever happens to the write.
                    Byte[] msBuffer = new Byte[(Int32)pDsData.InfoLength];
                    Marshal.Copy(GlobalLock(pDsData.hData), msBuffer, 0, (Int32)pDsData.InfoLength);
                    GlobalUnlock(pDsData.hData);
                    GlobalFree(pDsData.hData);
                    FileStream fsDest = null;
                    try
                    {
                        // FileMode.Create truncates an existing file. Any failure while opening or
                        // writing gives CreateOrOpenDestFile.
                        using (fsDest = new FileStream(strDest, FileMode.Create, FileAccess.Write, FileShare.Write))
                        {
                            fsDest.Write(msBuffer, 0, msBuffer.Length);
                        }
                    }
                    catch
                    {
                        retVal = Gartavan.ImageKit.Error.CreateOrOpenDestFile;
                    }
                    finally
                    {
                        if (fsDest != null)
                            fsDest.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Loads a file and sends it as the source's custom data. A missing file gives
        /// FileNotExist, a read exception gives AccessSrcFile, and an empty file returns the
        /// FileExist code.
        /// </summary>
        internal Gartavan.ImageKit.Error FileDestToSrc(String strSrc)
        {
            if (!File.Exists(strSrc))
                return Gartavan.ImageKit.Error.FileNotExist;

            Byte[] msBuffer = null;
            FileStream fsSrc = null;
            Gartavan.ImageKit.Error retVal = Gartavan.ImageKit.Error.Success;

            try
            {
                using (fsSrc = new FileStream(strSrc, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    msBuffer = new Byte[fsSrc.Length];
                    fsSrc.Read(msBuffer, 0, msBuffer.Length);
                }
            }
            catch
            {
                retVal = Gartavan.ImageKit.Error.AccessSrcFile;
            }
            finally
            {
                if (fsSrc != null)
                    fsSrc.Close();
            }

            if (retVal != Gartavan.ImageKit.Error.Success)
                return retVal;

            if (msBuffer == null || msBuffer.Length < 1)
                return Gartavan.ImageKit.Error.FileExist;

            TW_CUSTOMDSDATA pDsData = new TW_CUSTOMDSDATA();
            pDsData.InfoLength = (UInt32)msBuffer.Length;
            // The blob memory comes from GlobalAlloc, so it follows the manager's allocator when
            // one is set. It is freed in finally after the Set, whether or not the Set succeeds.
            pDsData.hData = GlobalAlloc(pDsData.InfoLength);
            if (pDsData.hData == IntPtr.Zero)
                return Gartavan.ImageKit.Error.NotEnoughMemory;
            IntPtr pbyMem = GlobalLock(pDsData.hData);

            Marshal.Copy(msBuffer, 0, pbyMem, (Int32)pDsData.InfoLength);
            GlobalUnlock(pDsData.hData);

            TwRC nRetVal = TwRC.Failure;
            try
            {
                nRetVal = DSMEntry(m_AppId.Id, m_SrcId.Id, TwDG.Control, TwDAT.CustomDsData, TwMsg.Set,
                    pDsData);
            }
            finally
            {
                if (pDsData.hData != IntPtr.Zero)
                    GlobalFree(pDsData.hData);
            }
            if (nRetVal == TwRC.Success)
                return Gartavan.ImageKit.Error.Success;

            // Any non-success code is mapped as a plain Failure through the source status.
            return GetErrorByTwainReturnCode(TwRC.Failure);
        }

        /// <summary>
        /// 제조사 번호를 추출한다.
        /// </summary>
        /// <param name="pIdt"></param>
        /// <returns></returns>
        private ManufacturerNumber GetManufacturerNumber(TwIdentity pIdt)
        {
            // Tests upper-cased substrings of the manufacturer string in a fixed order, so the
            // first match wins; two different substrings map to the same member.
            ManufacturerNumber nRetVal = ManufacturerNumber.Undefined;
            String strManufacturerString = pIdt.Manufacturer.ToUpper();

            if (strManufacturerString.IndexOf("CANON") != -1)
                nRetVal = ManufacturerNumber.Canon;
            else if (strManufacturerString.IndexOf("EPSON") != -1)
                nRetVal = ManufacturerNumber.Epson;
            else if (strManufacturerString.IndexOf("PFU") != -1)
                nRetVal = ManufacturerNumber.PFU;
            else if (strManufacturerString.IndexOf("PANASONIC") != -1)
                nRetVal = ManufacturerNumber.Panasonic;
            else if (strManufacturerString.IndexOf("BROTHER") != -1)
                nRetVal = ManufacturerNumber.Brother;
            else if (strManufacturerString.IndexOf("AVISION") != -1)
                nRetVal = ManufacturerNumber.PFU;
            else if (strManufacturerString.IndexOf("FUJITSU") != -1)
            {
                // For the last substring the outcome depends on m_IsWia. With it set, the product
                // name must contain one of two marker words, case-sensitive; otherwise the product
                // family is searched case-insensitively. No match leaves Undefined.
                if (m_IsWia)
                {
                    Boolean fRet = FindOutWord(pIdt.ProductName, "PFU", 0);
                    if (fRet == false)
                        fRet = FindOutWord(pIdt.ProductName, "P3", 0);

                    if (fRet)
                        nRetVal = ManufacturerNumber.PFU;
                }
                else if (pIdt.ProductFamily.IndexOf("FCPR", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    nRetVal = ManufacturerNumber.PFU;
                }
                else if (pIdt.ProductFamily.IndexOf("P3", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    nRetVal = ManufacturerNumber.PFU;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// 단어가 매치되는게 있는지 확인함
        /// </summary>
        /// <param name="pszTargetString"></param>
        /// <param name="pszFindString"></param>
        /// <param name="dwFlags"></param>
        /// <returns></returns>
        private Boolean FindOutWord(String pszTargetString, String pszFindString, Int32 dwFlags)
        {
            // dwFlags 0 uses IndexOf(string), which is case-sensitive and culture-aware. Flags 1
            // and 2 both use an ordinal case-insensitive search, and any other value returns
            // false.
            String strTarget = "";
            String strFind = "";

            strTarget = pszTargetString;
            strFind = pszFindString;
            Boolean fRet = false;

            switch (dwFlags)
            {
                case 0:
                    if (strTarget.IndexOf(strFind) != -1)
                    {
                        fRet = true;
                    }
                    break;
                case 1:
                case 2:
                    if (strTarget.IndexOf(strFind, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        fRet = true;
                    }
                    break;
            }
            return fRet;
        }

        /// <summary>
        /// Delegate shapes for the single DSM_Entry export. Each keeps the same leading origin,
        /// destination, group, data type and message parameters and types only the data argument,
        /// so one native function can be called with different structures.
        /// </summary>
        private delegate TwRC tdsmEntry([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, ref IntPtr pData);

        private delegate TwRC tdsmIdentity([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TwIdentity pData);

        private delegate TwRC tdsmUserInterface([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_USERINTERFACE pData);

        private delegate TwRC tdsmStatus([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_STATUS pData);

        private delegate TwRC tdsmCapability([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_CAPABILITY pData);

        private delegate TwRC tdsmImageLayout([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGELAYOUT pData);

        private delegate TwRC tdsmEvent([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_EVENT pData);

        private delegate TwRC tdsmImageInfo([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGEINFO pData);

        private delegate TwRC tdsmPendingXfers([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_PENDINGXFERS pData);

        private delegate TwRC tdsmSetupFileXfer([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_SETUPFILEXFER pData);

        private delegate TwRC tdsmPalette8([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_PALETTE8 pData);

        private delegate TwRC tdsmEntryPoint([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_ENTRYPOINT pData);

        private delegate TwRC tdsmCaErrorCode([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] CA_ERRORINFO pData);

        /// <summary>
        /// The two EpTwDAT shapes carry their own data argument types in place of TwDAT.
        /// </summary>
        private delegate TwRC tdsmEpDataEx([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, EpTwDAT dat, TwMsg msg, [In, Out] EpTwainDataEx pData);

        private delegate TwRC tdsmSetupMemXfer([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_SETUPMEMXFER pData);

        private delegate TwRC tdsmImageMemXfer([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_IMAGEMEMXFER pData);

        private delegate TwRC tdsmCustomDsData([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, TwDAT dat, TwMsg msg, [In, Out] TW_CUSTOMDSDATA pData);

        private delegate TwRC tdsmEpData([In, Out] TwIdentity pOrigin, [In, Out] TwIdentity pDest,
            TwDG dg, EpTwDAT dat, TwMsg msg, [In, Out] EpTwainData pData);
    }
}
