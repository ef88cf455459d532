/* Stand-in for MxKsProxy, the vendor's native proxy to its splitter driver (Windows only). The
 * splitter state and the stored module licences live in the shared state folder (state.h). */
#include "state.h"

/* Turns the splitter on or off. */
int _ff7x00k(int bEnable)
{
    return state_write("splitter", bEnable ? "1\n" : "0\n");
}

/* Reads the splitter state back; on until it has been turned off. */
int _ff7x00r(void)
{
    char path[4096];
    int on = 1;
    FILE *f;
    state_path(path, sizeof path, "splitter");
    f = fopen(path, "r");
    if (f != NULL) {
        if (fscanf(f, "%d", &on) != 1)
            on = 1;
        fclose(f);
    }
    return on != 0;
}

/* Fills the buffer with the machine code bytes, taken from this machine's /etc/machine-id. */
int _ff7x018(unsigned char *pBufOut, int count)
{
    char id[33] = "";
    unsigned int byte;
    int i;
    FILE *f = fopen("/etc/machine-id", "r");
    if (f != NULL) {
        if (fscanf(f, "%32s", id) != 1)
            id[0] = 0;
        fclose(f);
    }
    for (i = 0; i < count; i++) {
        byte = 0;
        if ((size_t)(2 * i + 1) < strlen(id))
            sscanf(id + 2 * i, "%2x", &byte);
        pBufOut[i] = (unsigned char)byte;
    }
    return count;
}

/* Stores the licence of one module as hex in the state folder. */
int _f5h006(short nModuleID, short authType, const unsigned char *authBin, int uLen)
{
    char name[64], text[1024] = "";
    int i;
    snprintf(name, sizeof name, "license-%d-%d", nModuleID, authType);
    for (i = 0; i < uLen && i < 500; i++)
        sprintf(text + 2 * i, "%02X", authBin[i]);
    return state_write(name, text);
}
