/*
 * Exposes functions of the native SUSI library to managed code as static extern P/Invoke stubs,
 * grouped by feature into static classes for library setup, hotkey, I2C, power and CPU throttling,
 * SMBus, brightness and screen, and watchdog calls. None of the stubs hold state or add logic:
 * each call goes straight to its named native entry point, and its bool, int, uint or float result
 * is handed back unchecked. Buffers and output values travel either as raw pointers, which need an
 * unsafe context and memory that stays pinned for the call, or as ref parameters that the
 * marshaler handles. The single kernel32 import supplies a process handle whose IntPtr type
 * matches the throttling calls that take one.
 */
using System;
using System.Runtime.InteropServices;

namespace SUSI.Library
{
    /// <summary>
    /// Five 4-byte fields laid out sequentially, the C# default for structs, so the native view is
    /// 20 bytes with no padding between fields.
    /// </summary>
    public struct SSCORE_RUNTIMER
    {
        public uint dwOPFlag;
        public int isRunning;
        public int isAutorun;
        public uint dwTimeContinual;
        public uint dwTimeTotal;
    }

    public static class SUSI_DLL
    {
        [DllImport("SUSI", EntryPoint = "SusiDllGetLastError")]
        public static extern int SusiDllGetLastError();

        /// <summary>
        /// With a void return, the version can only come back through the two uint pointers, so
        /// pass addresses of locals, for example &amp;major inside an unsafe block, and read them
        /// after the call.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiDllGetVersion")]
        public unsafe static extern void SusiDllGetVersion
        (
            uint* major,
            uint* minor
        );

        /// <summary>
        /// By default a bool return is marshaled as a 4-byte Win32 BOOL, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiDllInit")]
        public static extern bool SusiDllInit();

        [DllImport("SUSI", EntryPoint = "SusiDllUnInit")]
        public static extern bool SusiDllUnInit();
    }

    public static class SUSI_Hotkey
    {
        /// <summary>
        /// No length accompanies DI_data, so the signature itself carries no buffer size, and the
        /// pointer must stay pinned for the whole call.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiTrekGetHotkey")]
        public unsafe static extern bool SusiTrekGetHotkey
        (
            byte* DI_data
        );

        /// <summary>
        /// Returns a raw int rather than a marshaled bool, so callers compare the value themselves.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiTrekHotkeyAvailable")]
        public static extern int SusiTrekHotkeyAvailable();
    }

    public static class SUSI_IIC
    {
        [DllImport("SUSI", EntryPoint = "SusiIICAvailable")]
        public static extern int SusiIICAvailable();

        /// <summary>
        /// ReadBuf must point to at least ReadLen bytes that stay fixed during the call, for
        /// example a byte[] pinned with a fixed statement; IICType is passed through unchanged.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiIICRead")]
        public unsafe static extern bool SusiIICRead
        (
            uint IICType,
            byte SlaveAddress,
            byte* ReadBuf,
            uint ReadLen
        );

        [DllImport("SUSI", EntryPoint = "SusiIICWrite")]
        public unsafe static extern bool SusiIICWrite
        (
            uint IICType,
            byte SlaveAddress,
            byte* WriteBuf,
            uint WriteLen
        );

        /// <summary>
        /// Takes a write buffer and a read buffer with separate lengths in one call, so both must
        /// be pinned at once, for example with two nested fixed statements.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiIICWriteReadCombine")]
        public unsafe static extern bool SusiIICWriteReadCombine
        (
            uint IICType,
            byte SlaveAddress,
            byte* WriteBuf,
            uint WriteLen,
            byte* ReadBuf,
            uint ReadLen
        );

        /// <summary>
        /// Unlike SusiIICRead, no IICType is passed, and a single byte comes back through Result.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiIICReadByte")]
        public unsafe static extern bool SusiIICReadByte
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte* Result
        );

        [DllImport("SUSI", EntryPoint = "SusiIICReadByteMulti")]
        public unsafe static extern bool SusiIICReadByteMulti
		(
			byte SlaveAddress, 
			byte* ReadBuf, 
			uint ReadLen
		);

        /// <summary>
        /// Takes every argument by value, so no unsafe keyword is needed even though it sits among
        /// pointer-based methods.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiIICWriteByte")]
        public static extern bool SusiIICWriteByte
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte Result
        );

        [DllImport("SUSI", EntryPoint = "SusiIICWriteByteMulti")]
        public unsafe static extern bool SusiIICWriteByteMulti
        (
            byte SlaveAddress,
            byte* WriteBuf,
            uint WriteLen
        );
    }

    public static class SUSI_PowerSaving
    {
        /// <summary>
        /// Returns the Win32 pseudo-handle for the calling process, which needs no CloseHandle.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetCurrentProcess")]
        public static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// cpu_index and step are single bytes, so a wider int must be cast first, and the cast
        /// truncates: 257 becomes 1.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SUSIPlusCpuSetOnDemandThrottling")]
        public static extern uint SUSIPlusCpuSetOnDemandThrottling(
            IntPtr proc_handler,    // in
            byte cpu_index,         // in
            byte step               // in
            );

        /// <summary>
        /// Because step is a ref byte, the marshaler passes the variable's address, and the native
        /// write lands in the caller's variable without unsafe code.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SUSIPlusCpuGetOnDemandThrottling")]
        public static extern uint SUSIPlusCpuGetOnDemandThrottling(
            IntPtr proc_handler,    // in
            byte cpu_index,         // in
            ref byte step           // out
            );

        /// <summary>
        /// Same shape as the on-demand setter, but with no process handle and no CPU index.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SUSIPlusCpuSetThrottling")]
        public static extern uint SUSIPlusCpuSetThrottling(
            byte step               // in
            );

        [DllImport("SUSI", EntryPoint = "SUSIPlusCpuGetThrottling")]
        public static extern uint SUSIPlusCpuGetThrottling(
            ref byte step           // out
            );

        /// <summary>
        /// This query returns a bool while SetActive and SetInactive return int, so their success
        /// tests differ.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiPlusSpeedIsActive")]
        public static extern bool SusiPlusSpeedIsActive();

        [DllImport("SUSI", EntryPoint = "SusiPlusSpeedSetActive")]
        public static extern int SusiPlusSpeedSetActive();

        [DllImport("SUSI", EntryPoint = "SusiPlusSpeedSetInactive")]
        public static extern int SusiPlusSpeedSetInactive();

        [DllImport("SUSI", EntryPoint = "SusiPlusSpeedWrite")]
        public static extern int SusiPlusSpeedWrite
        (
            byte ACPolicy,
            byte DCPolicy
        );

        /// <summary>
        /// Both policies come back through ref bytes; C# requires definite assignment for ref
        /// arguments, so initialize the locals before the call.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiPlusSpeedRead")]
        public static extern int SusiPlusSpeedRead
        (
            ref byte ACPolicy,
            ref byte DCPolicy
        );

        /// <summary>
        /// The float result is passed through as-is, with no scaling or units applied here.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiPlusGetProcessorSpeed")]
        public static extern float SusiPlusGetProcessorSpeed();
    }

    public static class SUSI_SMBus
    {
        [DllImport("SUSI", EntryPoint = "SusiSMBusAvailable")]
        public static extern int SusiSMBusAvailable();

        /// <summary>
        /// ByteCount is passed by address here but by value in SusiSMBusWriteBlock, so the read
        /// side can report a count back through it.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiSMBusReadBlock")]
        public unsafe static extern bool SusiSMBusReadBlock
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte* Result,
            byte* ByteCount
        );

        /// <summary>
        /// Same signature as SusiSMBusReadBlock, but bound to a different native entry point.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiSMBusI2CReadBlock")]
        public unsafe static extern bool SusiSMBusI2CReadBlock
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte* Result,
            byte* ByteCount
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusReadByte")]
        public unsafe static extern bool SusiSMBusReadByte
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte* Result
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusReadQuick")]
        public static extern bool SusiSMBusReadQuick
        (
            byte SlaveAddress
        );

        /// <summary>
        /// Result is a ushort pointer, so the caller supplies a 2-byte location, for example
        /// &amp;word for a local ushort.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiSMBusReadWord")]
        public unsafe static extern bool SusiSMBusReadWord
        (
            byte SlaveAddress,
            byte RegisterOffset,
            ushort* Result
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusReceiveByte")]
        public unsafe static extern bool SusiSMBusReceiveByte
        (
            byte SlaveAddress,
            byte* Result
        );

        /// <summary>
        /// Returns int instead of the bool used by the other SMBus transfer calls.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiSMBusScanDevice")]
        public static extern int SusiSMBusScanDevice
        (
            byte SlaveAddress_7
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusSendByte")]
        public static extern bool SusiSMBusSendByte
        (
            byte SlaveAddress,
            byte Result
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusWriteBlock")]
        public unsafe static extern bool SusiSMBusWriteBlock
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte* Result,
            byte ByteCount
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusI2CWriteBlock")]
        public unsafe static extern bool SusiSMBusI2CWriteBlock
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte* Result,
            byte ByteCount
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusWriteByte")]
        public static extern bool SusiSMBusWriteByte
        (
            byte SlaveAddress,
            byte RegisterOffset,
            byte Result
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusWriteQuick")]
        public static extern bool SusiSMBusWriteQuick
        (
            byte SlaveAddress
        );

        /// <summary>
        /// Passes the 16-bit word by value, while the matching read call takes a ushort pointer.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiSMBusWriteWord")]
        public static extern bool SusiSMBusWriteWord
        (
            byte SlaveAddress,
            byte RegisterOffset,
            ushort Result
        );

        [DllImport("SUSI", EntryPoint = "SusiSMBusReset")]
        public static extern bool SusiSMBusReset();
    }

    public static class SUSI_VC
    {
        [DllImport("SUSI", EntryPoint = "SusiVCAvailable")]
        public static extern int SusiVCAvailable();

        /// <summary>
        /// brightness is a ref byte here, while SusiVCGetBrightRange below uses raw byte pointers
        /// for its three values and so needs an unsafe context.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiVCGetBright")]
        public static extern bool SusiVCGetBright(
            ref byte brightness
            );

        [DllImport("SUSI", EntryPoint = "SusiVCGetBrightRange")]
        public unsafe static extern bool SusiVCGetBrightRange(
            byte* minimum,
            byte* maximum,
            byte* stepping
            );

        [DllImport("SUSI", EntryPoint = "SusiVCScreenOff")]
        public static extern bool SusiVCScreenOff();

        [DllImport("SUSI", EntryPoint = "SusiVCScreenOn")]
        public static extern bool SusiVCScreenOn();

        [DllImport("SUSI", EntryPoint = "SusiVCSetBright")]
        public static extern bool SusiVCSetBright(
            byte brightness
            );
    }

    public static class SUSI_WDT
    {
        [DllImport("SUSI", EntryPoint = "SusiWDAvailable")]
        public static extern int SusiWDAvailable();

        [DllImport("SUSI", EntryPoint = "SusiWDDisable")]
        public static extern bool SusiWDDisable();

        /// <summary>
        /// The Ex variants take a leading uint group_number; the plain forms take no arguments
        /// beyond their settings.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiWDDisableEx")]
        public static extern bool SusiWDDisableEx(uint group_number);

        /// <summary>
        /// Three uint values come back through pointers, so pass addresses of locals from within an
        /// unsafe block.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiWDGetRange")]
        public unsafe static extern bool SusiWDGetRange(
            uint* minimum,
            uint* maximum,
            uint* stepping
            );

        /// <summary>
        /// delay and timeout are plain uints with no range check here; compare them first with the
        /// values returned by SusiWDGetRange.
        /// </summary>
        [DllImport("SUSI", EntryPoint = "SusiWDSetConfig")]
        public static extern bool SusiWDSetConfig(
            uint delay,
            uint timeout
            );

        [DllImport("SUSI", EntryPoint = "SusiWDSetConfigEx")]
        public static extern bool SusiWDSetConfigEx(
            uint group_number,
            uint delay,
            uint timeout
            );

        [DllImport("SUSI", EntryPoint = "SusiWDTrigger")]
        public static extern bool SusiWDTrigger();

        [DllImport("SUSI", EntryPoint = "SusiWDTriggerEx")]
        public static extern bool SusiWDTriggerEx(uint group_number);

        /// <summary>
        /// Values 0 and 1 share the uint type of the group_number parameter taken by the Ex calls.
        /// </summary>
        public const uint WDTOUT0 = 0;
        public const uint WDTOUT1 = 1;
    }
}
