/* Stand-in for NETAPI32.DLL of the Windows host, built as NETAPI32.DLL.so: only Netbios, with the
   commands that enumerate the adapters, reset one and read its local status. Each
   [Win32_NetworkAdapterConfiguration] of machine.ini that has a MACAddress is one LANA, numbered
   0, 1, ... in file order. */
#include "machine_ini.h"

#define NCBNAMSZ 16
#define MAX_LANA 254
#define NCBRESET 0x32
#define NCBASTAT 0x33
#define NCBENUM 0x37
#define NRC_GOODRET 0x00
#define NRC_ILLCMD 0x03
#define NRC_BRIDGE 0x23

typedef struct {
    unsigned char ncb_command;
    unsigned char ncb_retcode;
    unsigned char ncb_lsn;
    unsigned char ncb_num;
    unsigned char *ncb_buffer;
    unsigned short ncb_length;
    unsigned char ncb_callname[NCBNAMSZ];
    unsigned char ncb_name[NCBNAMSZ];
    unsigned char ncb_rto;
    unsigned char ncb_sto;
    void *ncb_post;
    unsigned char ncb_lana_num;
    unsigned char ncb_cmd_cplt;
    unsigned char ncb_reserve[10];
    void *ncb_event;
} NCB;

/* Reads the six address bytes of that LANA's adapter; returns 0 when there is no such LANA. */
static int adapter_address(int lana, unsigned char address[6])
{
    char mac[64];
    int i, found;
    for (i = 0; (found = machine_ini_get("Win32_NetworkAdapterConfiguration", i, "MACAddress", mac, sizeof mac)) >= 0; i++) {
        if (found && lana-- == 0) {
            memset(address, 0, 6);
            sscanf(mac, "%hhx:%hhx:%hhx:%hhx:%hhx:%hhx",
                   &address[0], &address[1], &address[2], &address[3], &address[4], &address[5]);
            return 1;
        }
    }
    return 0;
}

unsigned char Netbios(NCB *ncb)
{
    unsigned char address[6];
    int count = 0;
    switch (ncb->ncb_command) {
    case NCBENUM:
        /* LANA_ENUM: a length byte, then the LANA numbers. */
        memset(ncb->ncb_buffer, 0, ncb->ncb_length);
        for (; count < MAX_LANA && adapter_address(count, address); count++)
            ncb->ncb_buffer[1 + count] = (unsigned char)count;
        ncb->ncb_buffer[0] = (unsigned char)count;
        return NRC_GOODRET;
    case NCBRESET:
        return adapter_address(ncb->ncb_lana_num, address) ? NRC_GOODRET : NRC_BRIDGE;
    case NCBASTAT:
        /* Only the local adapter ("*") is served: ADAPTER_STATUS starts with its address. */
        if (ncb->ncb_callname[0] != '*')
            return NRC_ILLCMD;
        if (!adapter_address(ncb->ncb_lana_num, address))
            return NRC_BRIDGE;
        memset(ncb->ncb_buffer, 0, ncb->ncb_length);
        memcpy(ncb->ncb_buffer, address, 6);
        return NRC_GOODRET;
    }
    return NRC_ILLCMD;
}
