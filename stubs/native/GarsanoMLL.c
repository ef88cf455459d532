/* Stand-in for GarsanoMLL, the vendor's native webcam library (Windows only). It keeps the stream
 * source and the virtual device in the shared state folder (state.h) and reads effect modules
 * (.cef) from their plainest header, a first line "CEF <id> <version> <32-hex fingerprint>". */
#include "state.h"
#include <unistd.h>

int SetSourceDevice(void)
{
    return state_write("source", "0\n");
}

int SetSourceMedia(int type, const char *mediaFile)
{
    char text[4200];
    snprintf(text, sizeof text, "%d %s\n", type, mediaFile);
    return state_write("source", text);
}

int IsGorVirtualDeviceExist(void)
{
    char path[4096];
    state_path(path, sizeof path, "vdevice");
    return access(path, F_OK) == 0;
}

/* Reads the header of a .cef module; returns 1 when it has one. */
static int read_cef_header(const char *file, int *id, int *ver, char fmdf[33])
{
    char path[4096];
    char *p;
    FILE *f;
    int n;
    /* The program hands on Windows paths; a backslash is a folder separator here too. */
    snprintf(path, sizeof path, "%s", file);
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    f = fopen(path, "r");
    if (f == NULL)
        return 0;
    n = fscanf(f, "CEF %d %d %32[0-9A-Fa-f]", id, ver, fmdf);
    fclose(f);
    return n == 3 && strlen(fmdf) == 32;
}

int _ff7x011GetMdId(const char *file)
{
    int id, ver;
    char fmdf[33];
    return read_cef_header(file, &id, &ver, fmdf) ? id : -1;
}

int _ff7x011GetMdVer(const char *file)
{
    int id, ver;
    char fmdf[33];
    return read_cef_header(file, &id, &ver, fmdf) ? ver : 1;
}

/* The marshaller frees the returned string, so it is always allocated here. */
char *_ff7x011GetFmdf(const char *file)
{
    int id, ver;
    char fmdf[33];
    if (!read_cef_header(file, &id, &ver, fmdf))
        strcpy(fmdf, "00000000000000000000000000000000");
    return strdup(fmdf);
}

/* The licence check of a module file. No licence can be had here, so it always fails. */
int __ffY11d(const char *moduleFile)
{
    (void)moduleFile;
    return 0;
}
