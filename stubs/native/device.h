/* Shared by the device DLL stand-ins: the path of a file under device/, beside the exe (where these libraries sit). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

static void device_path(char *out, size_t size, const char *name)
{
    Dl_info info;
    char dir[4096] = ".";
    if (dladdr((void *)device_path, &info) && info.dli_fname) {
        strncpy(dir, info.dli_fname, sizeof dir - 1);
        char *slash = strrchr(dir, '/');
        if (slash) *slash = 0; else strcpy(dir, ".");
    }
    snprintf(out, size, "%s/device/%s", dir, name);
}

__attribute__((unused)) static void device_log(const char *name, const char *line)
{
    char path[4200], stamp[32];
    time_t now = time(NULL);
    device_path(path, sizeof path, name);
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    FILE *f = fopen(path, "a");
    if (f) { fprintf(f, "%s\t%s\n", stamp, line); fclose(f); }
}
