/*
 * Stand-in for the outside programs MarketToday.UI.exe and ReservedFeedHandler.exe, which the
 * console starts in MIS mode and kills on exit. It does nothing but run until it is killed. The
 * build compiles it under both names, since a helper is found by its process name.
 */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
