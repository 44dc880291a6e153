/* Stand-in for kernel32.dll of the Windows host, built as libkernel32.so: only GetVolumeInformation,
   which serves the VolumeSerialNumber (hex) of the [Win32_LogicalDisk] sections of machine.ini. */
#include <stdlib.h>
#include "machine_ini.h"

int GetVolumeInformation(const char *root_path_name, char *volume_name_buffer, int volume_name_size,
                         int *volume_serial_number, int maximum_component_length, int file_system_flags,
                         char *file_system_name_buffer, int file_system_name_size)
{
    char device_id[64], root[66], serial[64];
    int i, found;
    for (i = 0; (found = machine_ini_get("Win32_LogicalDisk", i, "DeviceID", device_id, sizeof device_id)) >= 0; i++) {
        snprintf(root, sizeof root, "%s\\", device_id);
        if (found && strcasecmp(root, root_path_name) == 0
            && machine_ini_get("Win32_LogicalDisk", i, "VolumeSerialNumber", serial, sizeof serial) == 1) {
            *volume_serial_number = (int)strtoul(serial, NULL, 16);
            return 1;
        }
    }
    return 0;
}
