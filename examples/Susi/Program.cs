/*
 * Calls each SUSI.Library area once and prints what comes back. SusiDllInit must succeed first,
 * and SusiDllUnInit closes the session at the end. Each call that returns a bool goes through
 * Check, which reports a failure with the library's last error code but lets the run go on. The
 * throttling and processor speed calls are not checked, so only their values are printed.
 */
using System;
using Jalvatec;
using SUSI.Library;

namespace Susi
{
    /// <summary>
    /// Uses each SUSI.Library class once on the board: version, backlight, watchdog, an SMBus and
    /// an I2C byte, hot keys, CPU throttling and speed; CrossOS tells the platform.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Logs a failed call through CrossOS.SUSIDebug, naming the call and appending the error
        /// code from SusiDllGetLastError.
        /// </summary>
        static void Check(bool ok, string call)
        {
            if (!ok)
                CrossOS.SUSIDebug(call + " failed, error " + SUSI_DLL.SusiDllGetLastError());
        }

        static unsafe int Main()
        {
            Console.WriteLine("Windows: " + CrossOS.IsWindows() + ", Windows 7 or later: " + CrossOS.IsWindows7()
                + ", Linux: " + CrossOS.IsLinux());
            // If init fails, the error is logged and the program exits with code 1, so
            // SusiDllUnInit is never reached.
            if (!SUSI_DLL.SusiDllInit())
            {
                Check(false, "SusiDllInit");
                return 1;
            }
            CrossOS.SUSIDebug("SUSI initialised");

            uint major, minor;
            SUSI_DLL.SusiDllGetVersion(&major, &minor);
            Console.WriteLine("SUSI version: " + major + "." + minor);

            byte min, max, step, bright = 0;
            Check(SUSI_VC.SusiVCGetBrightRange(&min, &max, &step), "SusiVCGetBrightRange");
            Console.WriteLine("Backlight range: " + min + " to " + max + ", step " + step);
            // The sum is taken as an int, so bytes cannot overflow. For example, min 200 and max
            // 250 give 450 / 2 = 225, and min 0 with max 255 gives 127.
            byte wanted = (byte)((min + max) / 2);
            Check(SUSI_VC.SusiVCSetBright(wanted), "SusiVCSetBright");
            Check(SUSI_VC.SusiVCGetBright(ref bright), "SusiVCGetBright");
            Console.WriteLine("Backlight set to " + wanted + ", read back " + bright);
            Check(SUSI_VC.SusiVCScreenOff(), "SusiVCScreenOff");
            Check(SUSI_VC.SusiVCScreenOn(), "SusiVCScreenOn");
            Console.WriteLine("Screen turned off and on");

            uint wdMin, wdMax, wdStep;
            Check(SUSI_WDT.SusiWDGetRange(&wdMin, &wdMax, &wdStep), "SusiWDGetRange");
            Console.WriteLine("Watchdog range: " + wdMin + " to " + wdMax + " ms, step " + wdStep);
            // The timeout passed is the largest value from the range just read. The watchdog is
            // then triggered once and disabled.
            Check(SUSI_WDT.SusiWDSetConfig(0, wdMax), "SusiWDSetConfig");
            Check(SUSI_WDT.SusiWDTrigger(), "SusiWDTrigger");
            Check(SUSI_WDT.SusiWDDisable(), "SusiWDDisable");
            Console.WriteLine("Watchdog set to " + wdMax + " ms, triggered and disabled");

            byte smb = 0, i2c = 0;
            // Each bus gets a write followed by a read of the same device and register, so the
            // printed read-back can be compared with the byte written.
            Check(SUSI_SMBus.SusiSMBusWriteByte(0x50, 0x10, 0x5A), "SusiSMBusWriteByte");
            Check(SUSI_SMBus.SusiSMBusReadByte(0x50, 0x10, &smb), "SusiSMBusReadByte");
            Console.WriteLine("SMBus 0x50 register 0x10: wrote 0x5A, read 0x" + smb.ToString("X2"));
            Check(SUSI_IIC.SusiIICWriteByte(0xA0, 0x02, 0xC3), "SusiIICWriteByte");
            Check(SUSI_IIC.SusiIICReadByte(0xA0, 0x02, &i2c), "SusiIICReadByte");
            Console.WriteLine("I2C 0xA0 register 0x02: wrote 0xC3, read 0x" + i2c.ToString("X2"));

            byte keys = 0;
            Check(SUSI_Hotkey.SusiTrekGetHotkey(&keys), "SusiTrekGetHotkey");
            Console.WriteLine("Hot keys: 0x" + keys.ToString("X2"));

            // The throttling calls take the current process handle and CPU 0. Their results are
            // not checked.
            IntPtr me = SUSI_PowerSaving.GetCurrentProcess();
            byte throttling = 0;
            SUSI_PowerSaving.SUSIPlusCpuSetOnDemandThrottling(me, 0, 3);
            SUSI_PowerSaving.SUSIPlusCpuGetOnDemandThrottling(me, 0, ref throttling);
            Console.WriteLine("CPU 0 throttling: set 3, read " + throttling);
            Console.WriteLine("Processor speed: " + SUSI_PowerSaving.SusiPlusGetProcessorSpeed() + " MHz");

            // Uninitialisation happens only on the path where init succeeded.
            SUSI_DLL.SusiDllUnInit();
            CrossOS.SUSIDebug("SUSI uninitialised");
            return 0;
        }
    }
}
