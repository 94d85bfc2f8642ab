/* Stand-in for Windows CE's coredll.dll (the handheld's system library), built as libcoredll.so so that
   Mono finds it for [DllImport("coredll.dll")]. Only the member the code calls: PlaySound. There is no
   speaker: the wave file is written as one line "wave <file name>" to standard error, as the
   Symbol.Audio stand-in does, and 1 (played) is returned. */
#include <stdio.h>

int PlaySound(const char *szSound, void *hModule, int flags)
{
    fprintf(stderr, "wave %s\n", szSound != NULL ? szSound : "");
    fflush(stderr);
    return 1;
}
