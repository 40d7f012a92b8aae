/*
 * Stand-in for the native dPMR decoder library "dpmr_full", which can't be had: a plain
 * decoder with the entry points the dPMR plug-in calls. It keeps an instance per Create,
 * recognises nothing and so reports no dPMR and no voice (Process returns -1 and writes no
 * audio). Built by the build into bin/dpmr_full.dll, the file name the plug-in's install
 * check looks for.
 */
#include <stdlib.h>

typedef struct {
    long blocks; /* IQ blocks handed in since the last Reset */
} dpmr_t;

void *Create(void)
{
    return calloc(1, sizeof(dpmr_t));
}

void Delete(void *inst)
{
    free(inst);
}

void Reset(void *inst)
{
    if (inst)
        ((dpmr_t *)inst)->blocks = 0;
}

/* One slot of 384 IQ samples in; returns <0 for no dPMR, else the count of 8 kHz samples out. */
int Process(void *inst, float *audioOut, float *iqIn)
{
    (void)audioOut;
    (void)iqIn;
    if (inst)
        ((dpmr_t *)inst)->blocks++;
    return -1;
}
