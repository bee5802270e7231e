/*
 * Stand-in for Windows' setupapi.dll, which can't run here.
 * InfRegister calls SetupCopyOEMInf through P/Invoke; under Mono it loads this library
 * (libsetupapi.so), which copies the INF into a local driver-store folder (SETUPAPI_DRIVER_STORE, else
 * $TMPDIR/driverstore) as oemN.inf, or finds an identical copy there, and writes its full path to
 * the caller's buffer. A source that can't be read fails with the Win32 code ERROR_FILE_NOT_FOUND.
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INSUFFICIENT_BUFFER 122

static long read_all(const char *path, char **data)
{
	FILE *f = fopen(path, "rb");
	if (!f) return -1;
	fseek(f, 0, SEEK_END);
	long n = ftell(f);
	fseek(f, 0, SEEK_SET);
	*data = malloc(n + 1);
	if (fread(*data, 1, n, f) != (size_t)n) n = -1;
	fclose(f);
	return n;
}

int SetupCopyOEMInf(const char *source, const char *mediaLocation, int mediaType, int copyStyle,
	char *destination, int destinationSize, int *requiredSize, char **destinationComponent)
{
	char *src, *old, store[4096], path[4200];
	long n = read_all(source, &src);
	if (n < 0) { errno = ERROR_FILE_NOT_FOUND; return 0; }

	const char *dir = getenv("SETUPAPI_DRIVER_STORE");
	if (dir && *dir) snprintf(store, sizeof store, "%s", dir);
	else snprintf(store, sizeof store, "%s/driverstore", getenv("TMPDIR") ? getenv("TMPDIR") : "/tmp");
	mkdir(store, 0755);

	int i;
	for (i = 0;; i++) {
		snprintf(path, sizeof path, "%s/oem%d.inf", store, i);
		long m = read_all(path, &old);
		if (m < 0) break;
		int same = m == n && memcmp(old, src, n) == 0;
		free(old);
		if (same) goto found;
	}
	FILE *f = fopen(path, "wb");
	if (!f || fwrite(src, 1, n, f) != (size_t)n) { if (f) fclose(f); free(src); errno = ERROR_FILE_NOT_FOUND; return 0; }
	fclose(f);
found:
	free(src);
	int len = (int)strlen(path) + 1;
	if (requiredSize) *requiredSize = len;
	if (destinationSize < len) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
	memcpy(destination, path, len);
	return 1;
}
