/* Stand-in for the one kernel32.dll call the service makes (GlobalMemoryStatusEx), for running
   the service on Linux. It fills the structure with the machine's physical memory. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef struct
{
    uint32_t dwLength;
    uint32_t dwMemoryLoad;
    uint64_t ullTotalPhys;
    uint64_t ullAvailPhys;
    uint64_t ullTotalPageFile;
    uint64_t ullAvailPageFile;
    uint64_t ullTotalVirtual;
    uint64_t ullAvailVirtual;
    uint64_t ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

static uint64_t meminfo(const char *key)
{
    char name[64];
    unsigned long long kb;
    uint64_t value = 0;
    FILE *file = fopen("/proc/meminfo", "r");
    if (file == NULL)
        return 0;
    while (fscanf(file, "%63s %llu kB\n", name, &kb) == 2)
    {
        if (strcmp(name, key) == 0)
        {
            value = (uint64_t)kb * 1024;
            break;
        }
    }
    fclose(file);
    return value;
}

int GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    uint64_t page = (uint64_t)sysconf(_SC_PAGESIZE);
    uint64_t total = (uint64_t)sysconf(_SC_PHYS_PAGES) * page;
    uint64_t avail = meminfo("MemAvailable:");
    if (avail == 0)
        avail = (uint64_t)sysconf(_SC_AVPHYS_PAGES) * page;
    if (status == NULL || total == 0)
        return 0;
    status->ullTotalPhys = total;
    status->ullAvailPhys = avail;
    status->dwMemoryLoad = (uint32_t)((total - avail) * 100 / total);
    status->ullTotalPageFile = meminfo("SwapTotal:") + total;
    status->ullAvailPageFile = meminfo("SwapFree:") + avail;
    status->ullTotalVirtual = total;
    status->ullAvailVirtual = avail;
    status->ullAvailExtendedVirtual = 0;
    return 1;
}
