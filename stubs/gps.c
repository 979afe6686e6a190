/*
 * Stands in for the GPS receiver's library gps.dll (GpsUtility.library.Gps_API). Every call
 * takes the handle that EWM_InitializeGps gave; calls return 0 for success, 1 for a handle
 * that is not it. The fix comes from the hardware file's gps_* keys.
 */
#include "hardware.h"
#include <stdint.h>
#include <stdlib.h>

typedef struct { uint32_t port, baud; } Gps;

static Gps *gps;

#define CHECK(h) if (!(h) || (h) != gps) return 1

int EWM_InitializeGps(Gps **h)
{
    if (!gps)
        gps = calloc(1, sizeof *gps);
    *h = gps;
    SAY("gps: initialise");
    return gps ? 0 : 1;
}

int EWM_UnInitializeGps(Gps *h)
{
    CHECK(h);
    SAY("gps: uninitialise");
    free(gps);
    gps = NULL;
    return 0;
}

int EWM_SetComPortNum(Gps *h, uint32_t port)
{
    CHECK(h);
    SAY("gps: COM port %u", port);
    h->port = port;
    return 0;
}

int EWM_SetComPortBaudRate(Gps *h, uint32_t baud)
{
    CHECK(h);
    SAY("gps: baud rate %u", baud);
    h->baud = baud;
    return 0;
}

int EWM_InitializeComPort(Gps *h) { CHECK(h); SAY("gps: open COM%u at %u baud", h->port, h->baud); return 0; }
int EWM_UnInitializeComPort(Gps *h) { CHECK(h); SAY("gps: close COM%u", h->port); return 0; }
int EWM_StartGpsParser(Gps *h) { CHECK(h); SAY("gps: start parser"); return 0; }
int EWM_StopGpsParser(Gps *h) { CHECK(h); SAY("gps: stop parser"); return 0; }

/* Date as ddmmyy, UTC time as hhmmss.ss, latitude and longitude in degrees. */
int EWM_GetGpsDate(Gps *h, uint32_t *date) { CHECK(h); *date = (uint32_t)hw_int("gps_date", 0); return 0; }
int EWM_GetGpsUtcTime(Gps *h, double *t) { CHECK(h); *t = hw_double("gps_time", 0); return 0; }
int EWM_GetGpsLatitude(Gps *h, double *v) { CHECK(h); *v = hw_double("gps_latitude", 0); return 0; }
int EWM_GetGpsLongitude(Gps *h, double *v) { CHECK(h); *v = hw_double("gps_longitude", 0); return 0; }
int EWM_GetGpsFixQuailty(Gps *h, int *q) { CHECK(h); *q = hw_int("gps_quality", 0); return 0; }
int EWM_GetGpsNumOfSatellite(Gps *h, int *n) { CHECK(h); *n = hw_int("gps_satellites", 0); return 0; }
int EWM_GetGpsHDOP(Gps *h, double *v) { CHECK(h); *v = hw_double("gps_hdop", 0); return 0; }
int EWM_GetGpsAltitude(Gps *h, double *v) { CHECK(h); *v = hw_double("gps_altitude", 0); return 0; }

int EWM_GetGpsSDKVersion(Gps *h, uint32_t *major, uint32_t *minor)
{
    CHECK(h);
    *major = 1;
    *minor = 0;
    return 0;
}
