/*
 * Stand-in for Windows' dbghelp.dll, built as libdbghelp.so. Its MiniDumpWriteDump writes the
 * status and the memory map of the process (from /proc) into the file, instead of a minidump.
 * Under Mono the file handle of a FileStream is its file descriptor.
 */
#include <fcntl.h>
#include <stdio.h>
#include <unistd.h>

static int copy_file(const char *path, int out)
{
    char buffer[4096];
    ssize_t n;
    int in = open(path, O_RDONLY);
    if (in < 0)
        return 0;
    while ((n = read(in, buffer, sizeof buffer)) > 0)
    {
        if (write(out, buffer, (size_t)n) != n)
        {
            close(in);
            return 0;
        }
    }
    close(in);
    return n == 0;
}

int MiniDumpWriteDump(void *process, unsigned int process_id, void *file, int dump_type,
                      void *exception_param, void *user_stream_param, void *callback_param)
{
    char path[64];
    int out = (int)(long)file;

    (void)process; (void)dump_type; (void)exception_param; (void)user_stream_param; (void)callback_param;
    snprintf(path, sizeof path, "/proc/%u/status", process_id);
    if (!copy_file(path, out))
        return 0;
    snprintf(path, sizeof path, "/proc/%u/maps", process_id);
    return copy_file(path, out);
}
