/*
 * Stands in for the modem library \Plugins\Jalvatec\ATPoor.dll (EWF_HSPA_* calls of
 * Jalvatec.HSPA and GpsUtility.library.Gps_API) and the dial-up library
 * \Plugins\Jalvatec\DialUp.dll. Answers come from the hardware file; what the modem keeps
 * (PIN, PIN lock, tries left, APN, generation mode) is written back to it.
 */
#include "hardware.h"
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct {            /* Jalvatec.SBaseStation as marshalled */
    uint32_t uState;
    char LongBaseOperaterName[30];
    char ShortBaseOperaterName[20];
    char MMCMNC[10];
    uint32_t Mode;
} SBaseStation;

static int unlocked;        /* PIN given since the program started */
static int answered;        /* the ringing call was answered */
static char hung_up[100];   /* the ring that Call_HangUp ended */
static char entry[100];     /* dial-up entry made by CreateGPRSEntry */
static int connected;
static struct timespec since, sim_init;

/* 5: no modem; 6: its COM port can't be opened; 1: no SIM in the holder that GPIO 8 picks. */
int EWF_HSPA_Init(void)
{
    char holder[8];
    SAY("modem: init");
    if (!hw_int("modem", 0))
        return 5;
    if (!hw_int("com_port", 1))
        return 6;
    snprintf(holder, sizeof holder, "sim%d", hw_int("gpio8", 1) ? 1 : 2);
    return hw_int(holder, 1) ? 0 : 1;
}

int EWF_HSPA_InitSIM(void)
{
    SAY("modem: init SIM");
    clock_gettime(CLOCK_MONOTONIC, &sim_init);
    return 0;
}
int EWF_HSPA_SetUSTSMode(int mode) { SAY("modem: USTS mode %d", mode); return 0; }
void EWF_HSPA_SetDisplayCallInNumber(void) { SAY("modem: show calling number"); }
int EWF_HSPA_CloseComPort(void) { SAY("modem: close COM port"); return 0; }

void EWF_HSPA_SetGPSMode(unsigned char connect_status, unsigned char gps_mode)
{
    SAY("modem: GPS mode %u, connect status %u", gps_mode, connect_status);
}

/* ---- PIN: a right PIN gives the 3 tries back; with none left the SIM wants its PUK ---- */

static int right_pin(const unsigned char *p, const char *what)
{
    char given[100], pin[100];
    bare_text(p, given);
    hw_get("pin", pin, sizeof pin);
    SAY("modem: %s with PIN \"%s\"", what, given);
    if (hw_int("pin_tries", 3) == 0)
        return 0;
    if (strcmp(given, pin) == 0) {
        hw_set_int("pin_tries", 3);
        return 1;
    }
    hw_set_int("pin_tries", hw_int("pin_tries", 3) - 1);
    return 0;
}

/* 0 ready, 1 PIN wanted, 2 PUK wanted, 5 busy for sim_busy seconds after the SIM's init. */
unsigned short EWF_HSPA_GetPinStatus(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    if (now.tv_sec - sim_init.tv_sec < hw_int("sim_busy", 0))
        return 5;
    if (hw_int("pin_tries", 3) == 0)
        return 2;
    return hw_int("pin_lock", 0) && !unlocked ? 1 : 0;
}

int EWF_HSPA_UnLockPin(const unsigned char *pin)
{
    if (!right_pin(pin, "unlock SIM"))
        return 0;
    unlocked = 1;
    return 1;
}

int EWF_HSPA_EnablePin(const unsigned char *pin)
{
    if (!right_pin(pin, "lock on"))
        return 0;
    hw_set("pin_lock", "1");
    return 1;
}

int EWF_HSPA_DisablePin(const unsigned char *pin)
{
    if (!right_pin(pin, "lock off"))
        return 0;
    hw_set("pin_lock", "0");
    return 1;
}

int EWF_HSPA_QueryPinStatus(void)
{
    return hw_int("pin_lock", 0) != 0;
}

int EWF_HSPA_ChangePinCode(const unsigned char *old, const unsigned char *new1, const unsigned char *new2)
{
    char a[100], b[100];
    bare_text(new1, a);
    bare_text(new2, b);
    SAY("modem: change PIN to \"%s\" / \"%s\"", a, b);
    if (strcmp(a, b) != 0 || !right_pin(old, "change PIN"))
        return 1;
    hw_set("pin", a);
    return 0;
}

void EWF_HSPA_GetPinRemaining(unsigned short *pin1, unsigned short *pin2, unsigned short *puk1, unsigned short *puk2)
{
    *pin1 = (unsigned short)hw_int("pin_tries", 3);
    *pin2 = 3;
    *puk1 = 10;
    *puk2 = 10;
}

/* ---- settings and state ---- */

int EWF_HSPA_SetAPN(const unsigned char *apn)
{
    char v[100];
    bare_text(apn, v);
    SAY("modem: set APN \"%s\"", v);
    hw_set("apn", v);
    return 0;
}

/* Text getters fill the caller's buffer with the value of one key. */
static void key_text(const char *key, unsigned char *buf, int size)
{
    char v[256];
    hw_get(key, v, sizeof v);
    put_text(buf, size, v);
}

int EWF_HSPA_GetAPN(unsigned char *buf, int size) { key_text("apn", buf, size); return 0; }
int EWF_HSPA_QueryFWVersion(unsigned char *buf, int size) { key_text("firmware", buf, size); return 0; }
int EWF_HSPA_QueryIMSI(unsigned char *buf, int size) { key_text("imsi", buf, size); return 0; }

int EWF_HSPA_GetOperatorName(unsigned char *buf, int size)
{
    char v[256];
    hw_get("operator", v, sizeof v);
    put_text(buf, size, v);
    return *v ? 0 : 1;
}

int EWF_HSPA_QueryModule(void) { return hw_int("model", 0); }
int EWF_HSPA_GetSignalQuality(void) { return hw_int("signal", 99); }
int EWF_HSPA_QueryCurrentMode(void) { return hw_int("mode", 0); }
int EWF_HSPA_QueryUSTSEvent(void) { return hw_int("usts", 0); }

/* Takes 0 auto, 1 GSM, 2 WCDMA; the query answers 1 for WCDMA, 3 for GSM, 0 for auto. */
int EWF_HSPA_SetGenerationMode(int mode)
{
    SAY("modem: generation mode %d (%s)", mode, mode == 1 ? "GSM" : mode == 2 ? "WCDMA" : "auto");
    hw_set_int("generation", mode);
    return 0;
}

int EWF_HSPA_QueryGenerationMode(void)
{
    int mode = hw_int("generation", 0);
    return mode == 2 ? 1 : mode == 1 ? 3 : 0;
}

/* ---- site survey: survey1, survey2, ... = state,long name,short name,MCC/MNC,mode ---- */

static int survey(int i, char *out, int size)
{
    char key[24];
    snprintf(key, sizeof key, "survey%d", i + 1);
    return hw_get(key, out, size) && *out;
}

int EWF_HSPA_QueryField(void)
{
    char v[256];
    int n = 0;
    while (survey(n, v, sizeof v))
        n++;
    return n;
}

void EWF_HSPA_GetFieldData(int i, SBaseStation *s)
{
    char v[256], *f[5] = { 0 }, *p = v;
    int k;
    memset(s, 0, sizeof *s);
    if (!survey(i, v, sizeof v))
        return;
    for (k = 0; k < 5 && p; k++) {
        f[k] = p;
        p = strchr(p, ',');
        if (p)
            *p++ = 0;
    }
    s->uState = f[0] ? (uint32_t)atoi(f[0]) : 0;
    snprintf(s->LongBaseOperaterName, sizeof s->LongBaseOperaterName, "%s", f[1] ? f[1] : "");
    snprintf(s->ShortBaseOperaterName, sizeof s->ShortBaseOperaterName, "%s", f[2] ? f[2] : "");
    snprintf(s->MMCMNC, sizeof s->MMCMNC, "%s", f[3] ? f[3] : "");
    s->Mode = f[4] ? (uint32_t)atoi(f[4]) : 0;
}

/* ---- voice: call= holds a ringing call's number ---- */

static int ringing(char *number, int size)
{
    hw_get("call", number, size);
    if (!*number) {
        hung_up[0] = 0;
        answered = 0;
        return 0;
    }
    return strcmp(number, hung_up) != 0;
}

/* 1 ringing, 2 answered, 3 once when the other side ends an answered call. */
int EWF_HSPA_Call_Status(void)
{
    char n[100];
    int was_answered = answered;
    if (!ringing(n, sizeof n))
        return was_answered ? 3 : 0;
    return answered ? 2 : 1;
}

int EWF_HSPA_GetCallInNumber(unsigned char *buf, int size)
{
    char n[100];
    put_text(buf, size, ringing(n, sizeof n) ? n : "");
    return 0;
}

static void sized_text(const unsigned char *p, int size, char out[100])
{
    int i;
    for (i = 0; p && i < size && i < 99; i++)
        out[i] = (char)p[i];
    out[i] = 0;
}

int EWF_HSPA_Call(const unsigned char *phone, int size)
{
    char n[100], t[100];
    sized_text(phone, size, t);
    if (ringing(n, sizeof n) && !answered) {
        answered = 1;
        SAY("modem: answer the call from %s", n);
    } else {
        SAY("modem: call \"%s\"", t);
    }
    return 0;
}

int EWF_HSPA_CallExtension(const unsigned char *digit, int size)
{
    char t[100];
    sized_text(digit, size, t);
    SAY("modem: send digit \"%s\"", t);
    return 0;
}

void EWF_HSPA_Call_HangUp(void)
{
    char n[100];
    if (ringing(n, sizeof n))
        snprintf(hung_up, sizeof hung_up, "%s", n);
    answered = 0;
    SAY("modem: hang up");
}

/* ---- DialUp.dll ---- */

uint32_t EWF_HSPA_CreateGPRSEntry(const char *name, const char *number)
{
    SAY("dialup: create entry \"%s\" number \"%s\"", name ? name : "", number ? number : "");
    if (!name || !*name || !number || !*number)
        return 0;
    snprintf(entry, sizeof entry, "%s", name);
    return 1;
}

uint32_t EWF_HSPA_DialUpConnect(const char *name, const char *number, const char *user,
                                const char *password, const char *domain)
{
    char op[256];
    SAY("dialup: connect \"%s\" number \"%s\" user \"%s\" %s password, domain \"%s\"",
        name ? name : "", number ? number : "", user ? user : "",
        password && *password ? "with" : "no", domain ? domain : "");
    hw_get("operator", op, sizeof op);
    if (!name || !*entry || strcmp(name, entry) != 0 || !*op)
        return 0;
    connected = 1;
    clock_gettime(CLOCK_MONOTONIC, &since);
    return 1;
}

uint32_t EWF_HSPA_DialUpStatus(uint32_t *rx, uint32_t *tx, uint32_t *duration)
{
    struct timespec now;
    if (connected && hw_int("link_drop", 0)) {
        connected = 0;
        SAY("dialup: link dropped");
    }
    *rx = 0;
    *tx = 0;
    *duration = 0;
    if (!connected)
        return 0;
    clock_gettime(CLOCK_MONOTONIC, &now);
    *duration = (uint32_t)((now.tv_sec - since.tv_sec) * 1000 + (now.tv_nsec - since.tv_nsec) / 1000000);
    return 1;
}

uint32_t EWF_HSPA_DialUpDisconnect(void)
{
    SAY("dialup: disconnect");
    connected = 0;
    return 0;
}
