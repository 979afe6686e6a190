/*
 * Stands in for the board libraries: Susi4 (SusiLib, SusiBoard, SusiGPIO of Susi4.APIs, only
 * GPIO 8 is wired), the older SUSI (SUSI.Library classes as examples/Susi calls them) and
 * kernel32's GetCurrentProcess. Susi4 calls return 0 for success. The board name, GPIO 8 level,
 * ranges, hot key, version and processor speed come from the hardware file; GPIO 8 is written
 * back to it; what SUSI is given (brightness, screen, watchdog, register bytes, throttling)
 * is kept in memory and read back.
 */
#include "hardware.h"
#include <stdint.h>
#include <string.h>

#define SUSI_FAIL 0xFFFFFFFFu
#define SUSI_ID_BOARD_NAME_STR 1

/* ---- Susi4 ---- */

uint32_t SusiLibInitialize(void) { SAY("board: Susi4 initialise"); return 0; }
uint32_t SusiLibUninitialize(void) { SAY("board: Susi4 uninitialise"); return 0; }

/* *len is the caller's buffer size going in and the name's length coming back. */
uint32_t SusiBoardGetStringA(uint32_t id, char *buf, uint32_t *len)
{
    char v[256];
    uint32_t n;
    if (id != SUSI_ID_BOARD_NAME_STR)
        return SUSI_FAIL;
    hw_get("board", v, sizeof v);
    n = (uint32_t)strlen(v);
    if (*len <= n)
        return SUSI_FAIL;
    memcpy(buf, v, n + 1);
    *len = n;
    return 0;
}

uint32_t SusiGPIOSetLevel(uint32_t id, uint32_t mask, uint32_t level)
{
    SAY("board: GPIO %u mask %u level %u", id, mask, level);
    if (id != 8)
        return SUSI_FAIL;
    hw_set_int("gpio8", (int)(level & mask & 1));
    return 0;
}

uint32_t SusiGPIOGetLevel(uint32_t id, uint32_t mask, uint32_t *level)
{
    if (id != 8)
        return SUSI_FAIL;
    *level = (uint32_t)hw_int("gpio8", 0) & mask;
    return 0;
}

/* ---- SUSI ---- */

static int brightness = -1;     /* -1: not set, the file's backlight answers */
static uint32_t watchdog;       /* timeout in ms while the watchdog is on, else 0 */
static unsigned char smbus[256][256], iic[256][256], throttle[256];

int SusiDllInit(void) { SAY("board: SUSI init"); return 1; }
int SusiDllUnInit(void) { SAY("board: SUSI uninit"); return 1; }
int SusiDllGetLastError(void) { return 0; }

void SusiDllGetVersion(uint32_t *major, uint32_t *minor)
{
    *major = (uint32_t)hw_int("susi_major", 0);
    *minor = (uint32_t)hw_int("susi_minor", 0);
}

int SusiVCGetBrightRange(unsigned char *min, unsigned char *max, unsigned char *step)
{
    *min = (unsigned char)hw_int("backlight_min", 0);
    *max = (unsigned char)hw_int("backlight_max", 255);
    *step = (unsigned char)hw_int("backlight_step", 1);
    return 1;
}

int SusiVCSetBright(unsigned char b)
{
    SAY("board: backlight %u", b);
    brightness = b;
    return 1;
}

int SusiVCGetBright(unsigned char *b)
{
    *b = (unsigned char)(brightness >= 0 ? brightness : hw_int("backlight", 0));
    return 1;
}

int SusiVCScreenOff(void) { SAY("board: screen off"); return 1; }
int SusiVCScreenOn(void) { SAY("board: screen on"); return 1; }

int SusiWDGetRange(uint32_t *min, uint32_t *max, uint32_t *step)
{
    *min = (uint32_t)hw_int("watchdog_min", 1000);
    *max = (uint32_t)hw_int("watchdog_max", 255000);
    *step = (uint32_t)hw_int("watchdog_step", 1000);
    return 1;
}

int SusiWDSetConfig(uint32_t delay, uint32_t timeout)
{
    SAY("board: watchdog on, delay %u ms, timeout %u ms", delay, timeout);
    watchdog = timeout;
    return 1;
}

int SusiWDTrigger(void)
{
    SAY("board: watchdog triggered, %u ms to go", watchdog);
    return watchdog != 0;
}

int SusiWDDisable(void)
{
    SAY("board: watchdog off");
    watchdog = 0;
    return 1;
}

int SusiSMBusWriteByte(unsigned char addr, unsigned char reg, unsigned char value)
{
    SAY("board: SMBus 0x%02X register 0x%02X = 0x%02X", addr, reg, value);
    smbus[addr][reg] = value;
    return 1;
}

int SusiSMBusReadByte(unsigned char addr, unsigned char reg, unsigned char *value)
{
    *value = smbus[addr][reg];
    return 1;
}

int SusiIICWriteByte(unsigned char addr, unsigned char reg, unsigned char value)
{
    SAY("board: I2C 0x%02X register 0x%02X = 0x%02X", addr, reg, value);
    iic[addr][reg] = value;
    return 1;
}

int SusiIICReadByte(unsigned char addr, unsigned char reg, unsigned char *value)
{
    *value = iic[addr][reg];
    return 1;
}

int SusiTrekGetHotkey(unsigned char *state)
{
    *state = (unsigned char)hw_int("hotkey", 0);
    return 1;
}

void *GetCurrentProcess(void)
{
    return (void *)-1;          /* the pseudo-handle of the calling process */
}

uint32_t SUSIPlusCpuSetOnDemandThrottling(void *process, unsigned char cpu, unsigned char step)
{
    SAY("board: CPU %u throttling step %u", cpu, step);
    throttle[cpu] = step;
    return 0;
}

uint32_t SUSIPlusCpuGetOnDemandThrottling(void *process, unsigned char cpu, unsigned char *step)
{
    *step = throttle[cpu];
    return 0;
}

float SusiPlusGetProcessorSpeed(void)
{
    return (float)hw_double("cpu_speed", 0);
}
