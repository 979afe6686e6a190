/* Stands in for user32's ShowWindow, which ctlMain.HideESSForm calls to hide the host. */
#include "hardware.h"

int ShowWindow(int window, int show)
{
    SAY("windows: ShowWindow window %d, command %d", window, show);
    return 1;
}
