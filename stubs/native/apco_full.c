/*
 * Stand-in for the native APCO-25 decoder library "apco_full", which can't be had: a plain
 * decoder with the entry points the APCO plug-in calls (one global decoder, no handle). It
 * recognises nothing and so reports no APCO and no voice (Process returns -1 and writes no
 * audio). Built by the build into bin/apco_full.dll, the file name the plug-in's install check
 * looks for.
 */

static long blocks; /* IQ blocks handed in since the last Init */

int Init(void)
{
    blocks = 0;
    return 0;
}

/* One block of 288 IQ samples in; returns <0 for no APCO, else the count of 8 kHz samples out. */
int Process(float *audioOut, float *iqIn)
{
    (void)audioOut;
    (void)iqIn;
    blocks++;
    return -1;
}
