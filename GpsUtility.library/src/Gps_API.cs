/*
 * Declares native entry points in gps.dll and ATPoor.dll so managed code can call them directly,
 * and the class keeps no state of its own. Every gps.dll function except EWM_InitializeGps takes
 * an opaque IntPtr handle as its first argument, and EWM_InitializeGps is the one that hands such
 * a handle back. The getters return an int and write their value through a pointer, so callers
 * need an unsafe context.
 */
using System;
using System.Runtime.InteropServices;

namespace GpsUtility.library {
    public static class Gps_API {

        /// <summary>
        /// The handle comes back through the out parameter, separate from the int return value.
        /// </summary>
        [DllImport("gps.dll")]
        public static extern int EWM_InitializeGps(out IntPtr pHandle);
        [DllImport("gps.dll")]
        public static extern int EWM_UnInitializeGps(IntPtr pHandle);

        [DllImport("gps.dll")]
        public static extern int EWM_InitializeComPort(IntPtr pHandle);
        [DllImport("gps.dll")]
        public static extern int EWM_UnInitializeComPort(IntPtr pHandle);

        [DllImport("gps.dll")]
        public static extern int EWM_StartGpsParser(IntPtr pHandle);
        [DllImport("gps.dll")]
        public static extern int EWM_StopGpsParser(IntPtr pHandle);

        [DllImport("gps.dll")]
        public static extern int EWM_SetComPortBaudRate(IntPtr pHandle, UInt32 nBaudRate);
        [DllImport("gps.dll")]
        public static extern int EWM_SetComPortNum(IntPtr pHandle, UInt32 nPortNum);

        /// <summary>
        /// Each pointer must address caller-owned storage that stays fixed during the call, such as
        /// a local double whose address is passed.
        /// </summary>
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsDate(IntPtr pHandle, UInt32* nMode);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsUtcTime(IntPtr pHandle, Double* dbUTC);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsLatitude(IntPtr pHandle, Double* dbLati);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsLongitude(IntPtr pHandle, Double* dbLongi);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsFixQuailty(IntPtr handle, int* nQuality);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsNumOfSatellite(IntPtr handle, int* nSate);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsHDOP(IntPtr handle, Double* dbHDOP);
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsAltitude(IntPtr handle, Double* dbAlti);

        /// <summary>
        /// One call fills both version parts through two separate pointers.
        /// </summary>
        [DllImport("gps.dll")]
        public unsafe static extern int EWM_GetGpsSDKVersion(IntPtr handle, UInt32* major, UInt32* minor);


        /// <summary>
        /// These ATPoor.dll entry points take no handle, and their byte arguments pass through
        /// unchecked.
        /// </summary>
        [DllImport("ATPoor.dll")]
        public static extern ushort EWF_HSPA_Init();
        [DllImport("ATPoor.dll")]
        public static extern void EWF_HSPA_SetGPSMode(byte ConnectStatus, byte SetGPSMode);
    }
}
