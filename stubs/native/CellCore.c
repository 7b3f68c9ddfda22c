/* Stand-in for the Windows Mobile Connection Manager (CellCore.dll): the phone's data connection is always there,
   so every request connects at once. */
#include <string.h>

#define CONNMGR_STATUS_CONNECTED 0x10

int ConnMgrMapURL(const char *url, unsigned char *guid, int reserved) { memset(guid, 0, 16); return 0; }

int ConnMgrEstablishConnectionSync(void *info, void **handle, unsigned int timeout, int *status)
{
    *handle = (void *)1;
    *status = CONNMGR_STATUS_CONNECTED;
    return 0;
}

int ConnMgrReleaseConnection(void *handle, int cache) { return 0; }
