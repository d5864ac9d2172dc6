/*
 * Stand-in for a real serial port's modem lines on a pty (socat pair), loaded with LD_PRELOAD.
 * Mono's SerialPort sets and reads DTR/RTS with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC, which a pty
 * refuses ("Inappropriate ioctl for device"), so Open fails. Here those calls succeed on a tty
 * that refuses them: TIOCMGET reports DSR, CTS and CD, the others do nothing.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
        && isatty(fd))
    {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        return 0;
    }
    return result;
}
