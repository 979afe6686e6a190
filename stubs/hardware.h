/* Shared by the stand-ins in this folder: the simulated hardware file and text helpers. */
#ifndef HARDWARE_H
#define HARDWARE_H

#include <stdio.h>

/* Reads key's value from the hardware file, afresh; 1 when the key is there. */
int hw_get(const char *key, char *out, int size);
int hw_int(const char *key, int fallback);
double hw_double(const char *key, double fallback);
/* Writes key=value back into the hardware file, keeping its other lines. */
void hw_set(const char *key, const char *value);
void hw_set_int(const char *key, int value);

/* Text from a bare byte pointer: up to the first byte that is not printable ASCII, 99 at most. */
void bare_text(const unsigned char *p, char out[100]);
/* Fills a caller's buffer of size bytes with s, cut to fit and terminated. */
void put_text(unsigned char *buf, int size, const char *s);

#define SAY(...) (fprintf(stderr, __VA_ARGS__), fputc('\n', stderr), fflush(stderr))

#endif
