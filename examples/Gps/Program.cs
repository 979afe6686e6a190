/*
 * Reads one GPS fix through a chain of native calls and prints it. The modem is initialised and
 * its GPS mode set, a GPS handle is created, its COM port number and baud rate are set, and then
 * the port is opened and the parser started. Each field is read into a local through its address,
 * which is why Main is unsafe. The handle is then released in the reverse order of setup.
 */
using System;
using GpsUtility.library;

namespace Gps
{
    /// <summary>
    /// Reads one fix from the GPS receiver through Gps_API and switches the modem's GPS mode.
    /// </summary>
    static class Program
    {
        static unsafe int Main()
        {
            Console.WriteLine("HSPA init: " + Gps_API.EWF_HSPA_Init());
            // The meaning of the two arguments is not shown here, so they are passed as they
            // stand.
            Gps_API.EWF_HSPA_SetGPSMode(0, 1);

            IntPtr gps;
            // A nonzero return means the handle was not created, so the program exits with code 1
            // before any port work and has nothing to release.
            if (Gps_API.EWM_InitializeGps(out gps) != 0)
            {
                Console.WriteLine("GPS init failed");
                return 1;
            }
            // The port number and baud rate are set on the handle first, and only then is the port
            // opened and the parser started.
            Gps_API.EWM_SetComPortNum(gps, 3);
            Gps_API.EWM_SetComPortBaudRate(gps, 9600);
            Gps_API.EWM_InitializeComPort(gps);
            Gps_API.EWM_StartGpsParser(gps);

            uint date, major, minor;
            double utc, latitude, longitude, hdop, altitude;
            int quality, satellites;
            // None of these read results is checked; the values are printed as the calls leave
            // them.
            Gps_API.EWM_GetGpsDate(gps, &date);
            Gps_API.EWM_GetGpsUtcTime(gps, &utc);
            Gps_API.EWM_GetGpsLatitude(gps, &latitude);
            Gps_API.EWM_GetGpsLongitude(gps, &longitude);
            Gps_API.EWM_GetGpsFixQuailty(gps, &quality);
            Gps_API.EWM_GetGpsNumOfSatellite(gps, &satellites);
            Gps_API.EWM_GetGpsHDOP(gps, &hdop);
            Gps_API.EWM_GetGpsAltitude(gps, &altitude);
            Gps_API.EWM_GetGpsSDKVersion(gps, &major, &minor);

            // D6 pads the date to six digits, so the number 50324 prints as 050324 and the day
            // keeps its leading zero.
            Console.WriteLine("Date (ddmmyy): " + date.ToString("D6"));
            Console.WriteLine("UTC time: " + utc);
            Console.WriteLine("Latitude: " + latitude);
            Console.WriteLine("Longitude: " + longitude);
            Console.WriteLine("Fix quality: " + quality);
            Console.WriteLine("Satellites: " + satellites);
            Console.WriteLine("HDOP: " + hdop);
            Console.WriteLine("Altitude: " + altitude);
            Console.WriteLine("SDK version: " + major + "." + minor);

            // Teardown runs in the reverse order of setup: parser, then port, then handle.
            Gps_API.EWM_StopGpsParser(gps);
            Gps_API.EWM_UnInitializeComPort(gps);
            Gps_API.EWM_UnInitializeGps(gps);
            return 0;
        }
    }
}
