/*
 * Stand-in for Windows' user32.dll, not Windows itself: ExitWindowsEx never shuts this
 * machine down; it writes its flags into the simulated notebook's state file as
 * exitwindows=<flags> and names what was asked on stderr; with exitrefused=1 in the
 * state file it refuses the request, as Windows does when it cannot shut down.
 */
#include <stdio.h>
#include "notebook_state.h"

#define EWX_SHUTDOWN 0x01
#define EWX_REBOOT 0x02
#define EWX_FORCE 0x04
#define EWX_FORCEIFHUNG 0x10

int ExitWindowsEx(int flags, int reason)
{
    const char *action = (flags & EWX_REBOOT) ? "reboot" : (flags & EWX_SHUTDOWN) ? "shut down" : "log off";
    const char *force = (flags & EWX_FORCE) ? "forced" : (flags & EWX_FORCEIFHUNG) ? "force-if-hung" : "not forced";
    if (notebook_get("exitrefused"))
    {
        fprintf(stderr, "ExitWindowsEx stand-in: %s refused (flags %d)\n", action, flags);
        return 0;
    }
    notebook_set("exitwindows", flags);
    fprintf(stderr, "ExitWindowsEx stand-in: %s, %s (flags %d)\n", action, force, flags);
    return 1;
}
