/*
 * Stand-in for Windows' kernel32.dll, not Windows itself: only the functions that
 * BatteryCalibrationTool imports, answering from this machine and from the simulated
 * notebook's state file (notebook_state.c).
 */
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>
#include <sys/statvfs.h>
#include "notebook_state.h"

/* The layout of BravafenUtilsBatteryCareWrapper.SystemPowerStatus. */
typedef struct
{
    unsigned char ACLineStatus;
    unsigned char BatteryFlag;
    unsigned char BatteryLifePercent;
    unsigned char Reserved1;
    unsigned long long BatteryLifeTime;
    unsigned long long BatteryFullLifeTime;
} SystemPowerStatus;

void *LoadLibrary(const char *fileName)
{
    return dlopen(fileName, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

int GetSystemPowerStatus(SystemPowerStatus *status)
{
    status->ACLineStatus = notebook_get("ac") == 1 ? 1 : 0;
    status->BatteryFlag = notebook_get("battery") == 1 ? 0 : 128;
    status->BatteryLifePercent = (unsigned char)notebook_get("rsoc");
    return 1;
}

/* A Windows drive root such as C:\ stands for this machine's /. */
int GetDiskFreeSpaceEx(const char *directoryName, uint64_t *freeBytesAvailable,
                       uint64_t *totalNumberOfBytes, uint64_t *totalNumberOfFreeBytes)
{
    struct statvfs disk;
    int isDriveRoot = strlen(directoryName) == 3 && strcmp(directoryName + 1, ":\\") == 0;
    if (statvfs(isDriveRoot ? "/" : directoryName, &disk) != 0)
    {
        return 0;
    }
    *freeBytesAvailable = (uint64_t)disk.f_bavail * disk.f_frsize;
    *totalNumberOfBytes = (uint64_t)disk.f_blocks * disk.f_frsize;
    *totalNumberOfFreeBytes = (uint64_t)disk.f_bfree * disk.f_frsize;
    return 1;
}

/*
 * Mono hands native code a copy of the C# string that LocalizationSupport passes as
 * the buffer, so a language list written there could never come back: FALSE leads
 * LocalizationSupport into its own empty-list branch.
 */
int GetUserPreferredUILanguages(unsigned int flags, unsigned int *numLanguages,
                                void *languagesBuffer, unsigned int *languagesBufferSize)
{
    return 0;
}

/* FALSE, for the reason given above GetUserPreferredUILanguages. */
int GetSystemPreferredUILanguages(unsigned int flags, unsigned int *numLanguages,
                                  void *languagesBuffer, unsigned int *languagesBufferSize)
{
    return 0;
}

void *GetCurrentProcess(void)
{
    return (void *)(intptr_t)-1;
}

/* Closes the process token that OpenProcessToken in advapi32.c opens, the only handle given out. */
int CloseHandle(void *handle)
{
    if (handle != (void *)(intptr_t)1)
    {
        return 0;
    }
    notebook_set("tokens", notebook_get("tokens") - 1);
    return 1;
}
