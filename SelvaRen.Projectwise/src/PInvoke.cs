/*
 * Maps native ProjectWise functions into C#. Each extern binds by name to one of two native
 * libraries, and CharSet.Unicode passes every string as UTF-16. The two functions that return a
 * pointer are wrapped, so callers get a managed string. Each bool result is marshalled as a 4-byte
 * Win32 BOOL.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace SelvaRen.Projectwise
{
    /// <summary>
    /// The ProjectWise client's native API, as ProjectWiseService calls it. String buffers are
    /// passed with their capacity.
    /// </summary>
    internal static class PInvoke
    {
        /// <summary>
        /// Each library is found through the normal Windows DLL search at the first call into it,
        /// so a missing library surfaces then as DllNotFoundException, not at startup.
        /// </summary>
        private const string ClientLibrary = "dmscli.dll";
        private const string DialogLibrary = "dmawin.dll";

        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern bool aaApi_Initialize(int module);

        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern bool aaApi_Uninitialize();

        /// <summary>
        /// The handle is opaque to managed code; aaApi_LogoutByHandle takes it.
        /// </summary>
        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern nint aaApi_GetActiveDatasource();

        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern bool aaApi_LogoutByHandle(nint dataSource);

        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern int aaApi_SelectDatasources();

        // These two return text that the client library keeps: it is read, never freed.
        [DllImport(ClientLibrary, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDatasourceFullName")]
        private static extern nint GetDatasourceFullName(int index);

        /// <summary>
        /// PtrToStringUni copies up to the first null character and returns null for a zero
        /// pointer, so callers must allow for a null name.
        /// </summary>
        public static string aaApi_GetDatasourceFullName(int index) => Marshal.PtrToStringUni(GetDatasourceFullName(index));

        [DllImport(ClientLibrary, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetWorkingDirectory")]
        private static extern nint GetWorkingDirectory();

        public static string aaApi_GetWorkingDirectory() => Marshal.PtrToStringUni(GetWorkingDirectory());

        /// <summary>
        /// fileName is an output buffer: the StringBuilder is marshalled as a writable native
        /// buffer and its text is copied back after the call.
        /// </summary>
        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern bool aaApi_CopyOutDocument(int projectId, int documentId, string workingDirectory, StringBuilder fileName, int bufferSize);

        [DllImport(ClientLibrary, CharSet = CharSet.Unicode)]
        public static extern bool aaApi_GetDocumentFileName(int projectId, int documentId, StringBuilder fileName, int bufferSize);

        [DllImport(DialogLibrary, CharSet = CharSet.Unicode)]
        public static extern bool aaApi_EnableMenuCommand(int menuId, int commandId, bool enable);

        /// <summary>
        /// loginType crosses as the enum's underlying int. user, password and schema are passed in,
        /// while dataSource is an in/out buffer of dataSourceLength.
        /// </summary>
        [DllImport(DialogLibrary, CharSet = CharSet.Unicode)]
        public static extern int aaApi_LoginDlgExt(nint parentWindow, string title, LoginType loginType, StringBuilder dataSource, int dataSourceLength, string user, string password, string schema);

        /// <summary>
        /// ref passes projectId and documentId as pointers, so the dialog reads the starting ids
        /// and can write back the chosen ones.
        /// </summary>
        [DllImport(DialogLibrary, CharSet = CharSet.Unicode)]
        public static extern int aaApi_SelectDocumentDlg(nint parentWindow, string title, int flags, ref int projectId, ref int documentId);

        [DllImport(DialogLibrary, CharSet = CharSet.Unicode)]
        public static extern int wpsWDcw_InitModule(int flags);

        [DllImport(DialogLibrary, CharSet = CharSet.Unicode)]
        public static extern int wpsWDcw_UnloadModule(int flags);
    }
}
