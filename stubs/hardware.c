/*
 * Stand-in support, no device of its own: the simulated hardware is a plain key=value file,
 * path from HARDWARE_FILE, else ./hardware.txt, read afresh on every call.
 */
#include "hardware.h"
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

#define LINE 256

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static const char *hw_path(void)
{
    const char *p = getenv("HARDWARE_FILE");
    return p && *p ? p : "hardware.txt";
}

static void chomp(char *s)
{
    s[strcspn(s, "\r\n")] = 0;
}

int hw_get(const char *key, char *out, int size)
{
    char line[LINE];
    size_t n = strlen(key);
    int found = 0;
    FILE *f = fopen(hw_path(), "r");
    out[0] = 0;
    if (!f)
        return 0;
    while (!found && fgets(line, sizeof line, f)) {
        chomp(line);
        if (strncmp(line, key, n) == 0 && line[n] == '=') {
            snprintf(out, size, "%s", line + n + 1);
            found = 1;
        }
    }
    fclose(f);
    return found;
}

int hw_int(const char *key, int fallback)
{
    char v[LINE];
    return hw_get(key, v, sizeof v) && *v ? atoi(v) : fallback;
}

double hw_double(const char *key, double fallback)
{
    char v[LINE];
    return hw_get(key, v, sizeof v) && *v ? atof(v) : fallback;
}

/* Rewrites the file through a temporary one, so a reader never sees it half written. */
void hw_set(const char *key, const char *value)
{
    char line[LINE], tmp[4096];
    size_t n = strlen(key);
    int done = 0;
    FILE *in, *out;

    pthread_mutex_lock(&lock);
    snprintf(tmp, sizeof tmp, "%s.tmp", hw_path());
    out = fopen(tmp, "w");
    if (out) {
        in = fopen(hw_path(), "r");
        while (in && fgets(line, sizeof line, in)) {
            chomp(line);
            if (strncmp(line, key, n) == 0 && line[n] == '=') {
                if (!done)
                    fprintf(out, "%s=%s\n", key, value);
                done = 1;
            } else {
                fprintf(out, "%s\n", line);
            }
        }
        if (in)
            fclose(in);
        if (!done)
            fprintf(out, "%s=%s\n", key, value);
        fclose(out);
        rename(tmp, hw_path());
    }
    pthread_mutex_unlock(&lock);
}

void hw_set_int(const char *key, int value)
{
    char v[16];
    snprintf(v, sizeof v, "%d", value);
    hw_set(key, v);
}

void bare_text(const unsigned char *p, char out[100])
{
    int i = 0;
    while (p && i < 99 && p[i] >= 0x20 && p[i] <= 0x7e) {
        out[i] = (char)p[i];
        i++;
    }
    out[i] = 0;
}

void put_text(unsigned char *buf, int size, const char *s)
{
    if (!buf || size <= 0)
        return;
    memset(buf, 0, size);
    strncpy((char *)buf, s, size - 1);
}
