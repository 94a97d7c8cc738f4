/*
 * Stand-in for Sony's battery driver library BravafenUtils.dll and the notebook's
 * embedded controller behind it, not the driver itself: it answers the battery care
 * commands of function 368 from the simulated notebook's state file (notebook_state.c).
 */
#include <stdint.h>
#include "notebook_state.h"

/* The layout of BravafenUtilsBatteryCareWrapper.SuCDType. */
typedef struct
{
    unsigned short m_usSizeIn;
    unsigned short m_usSizeOut;
    unsigned short m_usSNCXPiFNum;
    unsigned char m_ucSNCXPiFCmd;
    unsigned char m_ucSPICCmd;
    unsigned char m_ucIsSPICSet;
} SuCDType;

#define BATTERY_CARE_FUNCTION 368

/* The battery information index chosen by command 154. */
static int selectedIndex;

void SuInitialize(int initType)
{
}

void SuDetach(void)
{
}

int SuGetLastErrorCode(void)
{
    return 0;
}

int SuGetMachineIDEx(void)
{
    return 0;
}

int SuIsSupportedFunction(SuCDType *cdType)
{
    switch (cdType->m_usSNCXPiFNum == BATTERY_CARE_FUNCTION ? cdType->m_ucSNCXPiFCmd : 0)
    {
        case 85: case 86: case 110: case 111: case 115: case 116: case 154: case 155:
            return 1;
        default:
            return 0;
    }
}

int SuCallDriver(SuCDType cdType, unsigned char *buffer)
{
    if (!SuIsSupportedFunction(&cdType))
    {
        return 0;
    }
    switch (cdType.m_ucSNCXPiFCmd)
    {
        case 111:
            buffer[0] = (unsigned char)notebook_get("batterycare");
            break;
        case 110:
            if (notebook_get("timeshift"))
            {
                buffer[0] = 0x01;
            }
            else if (notebook_get("chargingcontrol"))
            {
                buffer[0] = 0x04;
            }
            else if (!notebook_get("ac") || !notebook_get("battery"))
            {
                buffer[0] = 0x20;
            }
            else
            {
                buffer[0] = 0;
                notebook_set("batterycare", 1);
            }
            break;
        case 115:
            buffer[0] = (unsigned char)notebook_get("timeshift");
            break;
        case 116:
            notebook_set("timeshift", buffer[0]);
            buffer[0] = 0;
            break;
        case 85:
            buffer[0] = (unsigned char)notebook_get("chargingcontrol");
            break;
        case 86:
            notebook_set("chargingcontrol", buffer[0]);
            buffer[0] = 0;
            break;
        case 154:
            if (notebook_get("indexbusy") > 0)
            {
                /* The controller is busy: it takes no index and answers a nonzero status. */
                notebook_set("indexbusy", notebook_get("indexbusy") - 1);
                buffer[0] = 1;
                break;
            }
            selectedIndex = buffer[0];
            buffer[0] = 0;
            break;
        case 155:
        {
            long value = selectedIndex == 2 ? notebook_get("temperature")
                       : selectedIndex == 3 ? notebook_get("rsoc") : 0;
            buffer[0] = 1;
            buffer[2] = notebook_get("battery") ? 0 : 0x80;
            buffer[3] = (unsigned char)(value & 0xFF);
            buffer[4] = (unsigned char)((value >> 8) & 0xFF);
            break;
        }
    }
    return 1;
}

int SuRegWnd(void *hWnd, unsigned int msgTypeFlags)
{
    notebook_set("regwnd", (long)(intptr_t)hWnd);
    return 1;
}

void SuUnRegWnd(void *hWnd)
{
    notebook_set("regwnd", 0);
}

int SuEnableSNCXEvents(void)
{
    return 1;
}
