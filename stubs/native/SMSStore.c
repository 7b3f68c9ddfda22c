/* Stand-in for SMSStore.dll: puts a copy of a sent SMS in the phone's Sent folder (device/sms/sent.txt),
   in the line format the MAPIdotnet stand-in reads: id, time, unread, number, name, text. */
#include "device.h"
#include <sys/time.h>

static void clean(char *s) { for (; *s; s++) if (*s == '\t' || *s == '\n' || *s == '\r') *s = ' '; }

int createSMSinSentStore(const char *number, const char *message, const char *name)
{
    char path[4200], stamp[32], n[256], t[8192], d[256];
    struct timeval tv;
    gettimeofday(&tv, NULL);
    device_path(path, sizeof path, "sms/sent.txt");
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&tv.tv_sec));
    snprintf(n, sizeof n, "%s", number ? number : "");
    snprintf(t, sizeof t, "%s", message ? message : "");
    snprintf(d, sizeof d, "%s", name ? name : "");
    clean(n); clean(t); clean(d);
    FILE *f = fopen(path, "a");
    if (!f) return 0;
    fprintf(f, "sent%ld%06ld\t%s\t0\t%s\t%s\t%s\n", (long)tv.tv_sec, (long)tv.tv_usec, stamp, n, d, t);
    fclose(f);
    return 1;
}
