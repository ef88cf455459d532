/* Stand-in for the vendor's virtual-device installer, a Windows host program. "-i" adds the
 * virtual webcam, "-u" removes it; the device is a file in the shared state folder (state.h),
 * which GarsanoMLL's IsGorVirtualDeviceExist reports. */
#include "state.h"
#include <unistd.h>

int main(int argc, char **argv)
{
    char path[4096];
    state_path(path, sizeof path, "vdevice");
    if (argc > 1 && strcmp(argv[1], "-i") == 0)
        return state_write("vdevice", "1\n") ? 0 : 1;
    if (argc > 1 && strcmp(argv[1], "-u") == 0)
        return (unlink(path) == 0 || access(path, F_OK) != 0) ? 0 : 1;
    fprintf(stderr, "usage: GorVDevInst -i | -u\n");
    return 2;
}
