/*
 * Declares the native VISA entry points in visa64.dll that Handler calls. Each returns the VISA
 * status code, negative on error, which Handler OR-s into its status field. OpenDefaultRM yields a
 * resource-manager session that Open uses to create the instrument session, and the remaining
 * functions take that instrument handle. No CharSet is given, so strings and StringBuilder buffers
 * are marshalled as ANSI, one byte per character.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace VelreFen.QuickStep.Visa
{
    /// <summary>
    /// Holds static extern bindings only, with no state. Handles and attribute values are 32-bit
    /// uint, so callers must narrow wider values first. Read expects a StringBuilder already sized
    /// to at least len characters. Write expects len to match the marshalled byte count. Both
    /// report the count transferred through their out parameter.
    /// </summary>
    public class VisaDevice
    {
        #region Native Functions
        /// <summary>
        /// For internal use. <seealso cref="VISA.viOpenDefaultRM">Visa.viOpenDefaultRM</seealso>
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viOpenDefaultRM")]
        public static extern int OpenDefaultRM(ref uint session);

        /// <summary>
        /// For internal use. <seealso cref="VISA.viOpen">Visa.viOpen</seealso>
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resourceName"></param>
        /// <param name="accessMode"></param>
        /// <param name="timeout"></param>
        /// <param name="instrumentSession"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viOpen")]
        public static extern int Open(uint session, string resourceName, int accessMode, uint timeout,
            ref uint instrumentSession);

        /// <summary>
        /// For internal use. <seealso cref="VISA.viClose">Visa.viClose</seealso>
        /// </summary>
        /// <param name="instrumentSession"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viClose")]
        public static extern int Close(uint instrumentSession);

        /// <summary>
        /// For internal use. <seealso cref="VISA.viRead">Visa.viRead</seealso>
        /// </summary>
        /// <param name="instrumentSession"></param>
        /// <param name="buffer"></param>
        /// <param name="len"></param>
        /// <param name="cnt"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viRead")]
        public static extern int Read(uint instrumentSession, StringBuilder buffer, int len, out int cnt);


        /// <summary>
        /// For internal use. <seealso cref="VISA.viWrite">Visa.viWrite</seealso>
        /// </summary>
        /// <param name="instrumentSession"></param>
        /// <param name="write"></param>
        /// <param name="len"></param>
        /// <param name="retCnt"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viWrite")]
        public static extern int Write(uint instrumentSession, string write, int len, out int retCnt);

        /// <summary>
        /// For internal use. <seealso cref="VISA.viGetAttribute">Visa.viGetAttribute</seealso>
        /// </summary>
        /// <param name="instrumentSession"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viGetAttribute")]
        public static extern int GetAttribute(uint instrumentSession, uint attribute, ref uint value);

        /// <summary>
        /// For internal use. <seealso cref="VISA.viSetAttribute">Visa.viSetAttribute</seealso>
        /// </summary>
        /// <param name="instrumentSession"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [DllImport("visa64.dll", EntryPoint = "viSetAttribute")]
        public static extern int SetAttribute(uint instrumentSession, uint attribute, uint value);



        #endregion // Native Functions
    }
}
