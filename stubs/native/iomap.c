/* Stand-in for the phone's file system on the native side: Windows CE paths use backslashes. MONO_IOMAP=all maps
   them for the managed file calls; preloaded (LD_PRELOAD), this maps them for the native ones (libgdiplus opening
   an image file given as "<exe dir>\Resources\...") the same way. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

static const char *unix_path(const char *path, char *buf, size_t size)
{
    char *p;
    if (!path || !strchr(path, '\\')) return path;
    snprintf(buf, size, "%s", path);
    for (p = buf; *p; p++) if (*p == '\\') *p = '/';
    return buf;
}

FILE *fopen(const char *path, const char *mode)
{
    static FILE *(*real)(const char *, const char *);
    char buf[4096];
    if (!real) real = (FILE *(*)(const char *, const char *))dlsym(RTLD_NEXT, "fopen");
    return real(unix_path(path, buf, sizeof buf), mode);
}

FILE *fopen64(const char *path, const char *mode)
{
    static FILE *(*real)(const char *, const char *);
    char buf[4096];
    if (!real) real = (FILE *(*)(const char *, const char *))dlsym(RTLD_NEXT, "fopen64");
    return real(unix_path(path, buf, sizeof buf), mode);
}
