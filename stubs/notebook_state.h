/*
 * Stand-in, not Windows: the simulated notebook's state, shared by the Windows
 * and battery driver stand-ins in this folder. One text file of name=value lines,
 * its path in the environment variable NOTEBOOK_STATE; a missing file or name reads as 0.
 */
#ifndef NOTEBOOK_STATE_H
#define NOTEBOOK_STATE_H

#define NOTEBOOK_HIDDEN __attribute__((visibility("hidden")))

/* Reads the value of name from the state file. */
NOTEBOOK_HIDDEN long notebook_get(const char *name);

/* Writes name=value into the state file, keeping its other lines. */
NOTEBOOK_HIDDEN void notebook_set(const char *name, long value);

#endif
