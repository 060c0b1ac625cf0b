/* LD_PRELOAD stand-in for the modem lines of a real serial port: a pseudo-terminal has no
 * DTR/RTS, so Mono's SerialPort.Open() fails on it with "Inappropriate ioctl for device".
 * On a pty the modem-line ioctls (TIOCMBIS, TIOCMBIC, TIOCMGET, TIOCMSET) answer success here;
 * every other call goes to the C library. Built by build.sh into bin/libptyshim.so. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMGET || request == TIOCMSET))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    }
    return ret;
}
