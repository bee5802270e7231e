/* Stand-in for the safety controller device, serial side (see Controller.cs): a pseudo-terminal
 * has no modem lines, so Mono's SerialPort.Open (which sets DTR) fails on it with ENOTTY. Preloaded
 * into the client process (LD_PRELOAD=.../libptymodem.so), this lets the modem-line ioctls on a
 * pty succeed as on a USB CDC port: TIOCMGET reports DTR, RTS, CTS, DSR and CD, the others do
 * nothing. Every other ioctl, and these on real ports, go to the C library unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL)
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        errno = 0;
        return 0;
    }
    return rc;
}
