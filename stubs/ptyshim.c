/* Stand-in for a serial adapter's modem lines: a pseudo-terminal has no DTR/RTS, so Mono's
   SerialPort.Open() fails on one. Loaded with LD_PRELOAD, this ioctl answers the modem-line
   requests with success when the real one says ENOTTY, and passes everything else on. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real)(int, unsigned long, ...);
	va_list args;
	va_start(args, request);
	void *arg = va_arg(args, void *);
	va_end(args);
	if (!real)
		real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int result = real(fd, request, arg);
	if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
		return 0;
	return result;
}
