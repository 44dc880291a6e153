/* Reader of machine.ini for the native stand-ins in this folder: the plain text description of a
   pretend Windows machine in the current directory, read anew at each call. */
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *machine_ini_trim(char *text)
{
    char *end;
    while (*text == ' ' || *text == '\t')
        text++;
    end = text + strlen(text);
    while (end > text && strchr(" \t\r\n", end[-1]) != NULL)
        *--end = '\0';
    return text;
}

/* Copies into value the key of the index-th [section] of that class, counted in file order, with
   class and key names matched without regard to letter case. Returns 1 when found, 0 when that
   section lacks the key and -1 when there is no such section. */
static int machine_ini_get(const char *section, int index, const char *key, char *value, size_t size)
{
    char line[1024], *text, *equals;
    int count = 0, inside = 0, found = -1;
    FILE *file = fopen("machine.ini", "r");
    if (file == NULL)
        return -1;
    while (found != 1 && fgets(line, sizeof line, file) != NULL) {
        text = machine_ini_trim(line);
        if (*text == '[') {
            text[strcspn(text, "]")] = '\0';
            inside = strcasecmp(text + 1, section) == 0 && count++ == index;
            if (inside)
                found = 0;
        } else if (inside && *text != ';' && (equals = strchr(text, '=')) != NULL) {
            *equals = '\0';
            if (strcasecmp(machine_ini_trim(text), key) == 0) {
                snprintf(value, size, "%s", machine_ini_trim(equals + 1));
                found = 1;
            }
        }
    }
    fclose(file);
    return found;
}
