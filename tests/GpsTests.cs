/*
 * Writes a hardware file with GPS values, points HARDWARE_FILE at it, and runs the same call
 * sequence as the GPS example. It asserts that each setup and teardown call returns 0 and that
 * each reading equals the value in the file. The finally block clears the variable and deletes the
 * file.
 */
using System;
using System.IO;
using GpsUtility.library;
using Xunit;

namespace Tests
{
    [Collection("Hardware file")]
    public class GpsTests
    {
        [Fact]
        public unsafe void FixComesFromTheHardwareFile()
        {
            string file = Path.GetTempFileName();
            // The fractions .25, .5 and .75 are exact in binary, so Assert.Equal on doubles needs
            // no tolerance.
            File.WriteAllText(file, "modem=1\ngps_date=240225\ngps_time=081530.25\ngps_latitude=-12.5\n"
                + "gps_longitude=45.25\ngps_quality=2\ngps_satellites=7\ngps_hdop=1.5\ngps_altitude=321.75\n");
            Environment.SetEnvironmentVariable("HARDWARE_FILE", file);
            try
            {
                Assert.Equal(0, Gps_API.EWF_HSPA_Init());
                Gps_API.EWF_HSPA_SetGPSMode(0, 1);

                IntPtr gps;
                Assert.Equal(0, Gps_API.EWM_InitializeGps(out gps));
                Assert.Equal(0, Gps_API.EWM_SetComPortNum(gps, 3));
                Assert.Equal(0, Gps_API.EWM_SetComPortBaudRate(gps, 9600));
                Assert.Equal(0, Gps_API.EWM_InitializeComPort(gps));
                Assert.Equal(0, Gps_API.EWM_StartGpsParser(gps));

                uint date;
                double utc, latitude, longitude, hdop, altitude;
                int quality, satellites;
                Gps_API.EWM_GetGpsDate(gps, &date);
                Gps_API.EWM_GetGpsUtcTime(gps, &utc);
                Gps_API.EWM_GetGpsLatitude(gps, &latitude);
                Gps_API.EWM_GetGpsLongitude(gps, &longitude);
                Gps_API.EWM_GetGpsFixQuailty(gps, &quality);
                Gps_API.EWM_GetGpsNumOfSatellite(gps, &satellites);
                Gps_API.EWM_GetGpsHDOP(gps, &hdop);
                Gps_API.EWM_GetGpsAltitude(gps, &altitude);
                Assert.Equal(240225u, date);
                // The time text "081530.25" comes back as the number 81530.25, without the leading
                // zero.
                Assert.Equal(81530.25, utc);
                Assert.Equal(-12.5, latitude);
                Assert.Equal(45.25, longitude);
                Assert.Equal(2, quality);
                Assert.Equal(7, satellites);
                Assert.Equal(1.5, hdop);
                Assert.Equal(321.75, altitude);

                Assert.Equal(0, Gps_API.EWM_StopGpsParser(gps));
                Assert.Equal(0, Gps_API.EWM_UnInitializeComPort(gps));
                Assert.Equal(0, Gps_API.EWM_UnInitializeGps(gps));
            }
            finally
            {
                // Clearing the variable keeps later tests in the collection from reading this
                // deleted file.
                Environment.SetEnvironmentVariable("HARDWARE_FILE", null);
                File.Delete(file);
            }
        }
    }
}
