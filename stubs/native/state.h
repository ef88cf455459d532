/* Shared by the stand-ins for the vendor's native libraries and the virtual-device installer:
 * the state that several processes share lives in one folder, $GARSANO_STATE or /tmp/garsano. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void state_path(char *out, size_t size, const char *name)
{
    const char *dir = getenv("GARSANO_STATE");
    if (dir == NULL || *dir == 0)
        dir = "/tmp/garsano";
    mkdir(dir, 0777);
    snprintf(out, size, "%s/%s", dir, name);
}

/* Writes text to a state file; returns 1 on success. */
static int state_write(const char *name, const char *text)
{
    char path[4096];
    FILE *f;
    state_path(path, sizeof path, name);
    f = fopen(path, "w");
    if (f == NULL)
        return 0;
    fputs(text, f);
    fclose(f);
    return 1;
}
