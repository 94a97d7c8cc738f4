/*
 * Stand-in for Windows' advapi32.dll, not Windows itself: the token functions that
 * SystemShutDown calls to take the shutdown privilege, which always succeed. The open
 * process tokens are counted in the simulated notebook's state file as tokens=<count>.
 */
#include <stdint.h>
#include <string.h>
#include "notebook_state.h"

/* The LUID of SeShutdownPrivilege. */
#define SE_SHUTDOWN_LUID 19

int OpenProcessToken(void *process, int desiredAccess, void **token)
{
    *token = (void *)(intptr_t)1;
    notebook_set("tokens", notebook_get("tokens") + 1);
    return 1;
}

int LookupPrivilegeValue(const char *systemName, const char *name, int64_t *luid)
{
    if (strcmp(name, "SeShutdownPrivilege") != 0)
    {
        return 0;
    }
    *luid = SE_SHUTDOWN_LUID;
    return 1;
}

int AdjustTokenPrivileges(void *token, int disableAllPrivileges, void *newState,
                          int bufferLength, void *previousState, void *returnLength)
{
    return 1;
}
