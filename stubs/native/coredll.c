/* Stand-in for the Windows CE coredll.dll functions the program calls: key presses go to device/keys.log,
   window calls answer as a phone with one foreground window, SHCreateShortcut writes the shortcut file. */
#include "device.h"

void keybd_event(unsigned char vk, unsigned char scan, int flags, int extra)
{
    char line[64];
    snprintf(line, sizeof line, "%d\t%s", vk, (flags & 2) ? "up" : "down");
    device_log("keys.log", line);
}

void *GetCapture(void) { return 0; }

int SetForegroundWindow(void *hwnd) { return hwnd != 0; }

/* Writes a Windows CE shortcut ("<len>#<target>") at the given path (backslashes read as slashes). */
int SHCreateShortcut(const char *shortcut, const char *target)
{
    char path[4096];
    size_t i;
    strncpy(path, shortcut, sizeof path - 1);
    path[sizeof path - 1] = 0;
    for (i = 0; path[i]; i++) if (path[i] == '\\') path[i] = '/';
    FILE *f = fopen(path, "w");
    if (!f) return 0;
    fprintf(f, "%d#\"%s\"", (int)strlen(target) + 2, target);
    fclose(f);
    return 1;
}

/* The vibration motor is LED 1 of the notification LEDs: on or off goes to device/vibrate.log. */
struct nled_settings { unsigned int led; unsigned int off_on_blink; int total, on, off, meta_on, meta_off; };

int NLedSetDevice(unsigned int id, struct nled_settings *info)
{
    char line[64];
    if (id != 2 || !info) return 0;
    snprintf(line, sizeof line, "%u\t%s", info->led, info->off_on_blink ? "on" : "off");
    device_log("vibrate.log", line);
    return 1;
}
