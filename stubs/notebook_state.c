/*
 * Stand-in, not Windows: reads and writes the simulated notebook's state file
 * (NOTEBOOK_STATE) for the kernel32, user32 and BravafenUtils stand-ins.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "notebook_state.h"

#define STATE_MAX 8192

/* Reads the whole state file into text; an empty text when there is none. */
static void notebook_read(char *text, size_t size)
{
    const char *path = getenv("NOTEBOOK_STATE");
    FILE *file = path ? fopen(path, "r") : NULL;
    size_t length = 0;
    if (file != NULL)
    {
        length = fread(text, 1, size - 1, file);
        fclose(file);
    }
    text[length] = '\0';
}

/* Finds the line that starts with name=, or NULL. */
static char *notebook_find(char *text, const char *name)
{
    size_t nameLength = strlen(name);
    char *line = text;
    while (line != NULL && *line != '\0')
    {
        if (strncmp(line, name, nameLength) == 0 && line[nameLength] == '=')
        {
            return line;
        }
        line = strchr(line, '\n');
        line = line ? line + 1 : NULL;
    }
    return NULL;
}

long notebook_get(const char *name)
{
    char text[STATE_MAX];
    notebook_read(text, sizeof(text));
    char *line = notebook_find(text, name);
    return line ? strtol(line + strlen(name) + 1, NULL, 10) : 0;
}

void notebook_set(const char *name, long value)
{
    char text[STATE_MAX];
    const char *path = getenv("NOTEBOOK_STATE");
    if (path == NULL)
    {
        return;
    }
    notebook_read(text, sizeof(text));
    FILE *file = fopen(path, "w");
    if (file == NULL)
    {
        return;
    }
    char *line = notebook_find(text, name);
    char *rest = text;
    if (line != NULL)
    {
        fwrite(text, 1, (size_t)(line - text), file);
        rest = strchr(line, '\n');
        rest = rest ? rest + 1 : "";
    }
    fputs(rest, file);
    if (*rest != '\0' && rest[strlen(rest) - 1] != '\n')
    {
        fputc('\n', file);
    }
    fprintf(file, "%s=%ld\n", name, value);
    fclose(file);
}
