/* Stand-in for kernel32's CopyFileExA (file copy with a progress callback), realised with C stdio
   for Mono on Unix. Built by VelreLia/VelreLia.csproj into libkernel32.so; VelreLia.dll.config
   maps "kernel32.dll" to it. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CHUNK_SIZE 65536
#define CALLBACK_CHUNK_FINISHED 0
#define COPY_FILE_FAIL_IF_EXISTS 1

typedef int (*progress_routine)(int64_t total, int64_t done, int64_t streamSize, int64_t streamDone,
                                uint32_t stream, uint32_t reason, void *hSrc, void *hDst, void *data);

/* Opens a Windows path, which takes '\' and '/' alike as separators, with every '\' as '/'. */
static FILE *open_windows_path(const char *path, const char *mode)
{
    char *unix_path = strdup(path), *p;
    FILE *file;

    if (unix_path == NULL)
        return NULL;
    for (p = unix_path; *p != '\0'; p++)
        if (*p == '\\')
            *p = '/';
    file = fopen(unix_path, mode);
    free(unix_path);
    return file;
}

/* Copies src over dst in chunks, calling progress after each chunk with the running total; a
   non-zero answer from progress cancels. With COPY_FILE_FAIL_IF_EXISTS an existing dst is kept
   and the copy fails. Returns non-zero on success, 0 on failure or cancel. */
int CopyFileExA(const char *src, const char *dst, progress_routine progress, void *data, int cancel, int flags)
{
    char buffer[CHUNK_SIZE];
    FILE *in, *out;
    int64_t total, done = 0;
    size_t n;
    int ok = 1;

    in = open_windows_path(src, "rb");
    if (in == NULL)
        return 0;
    fseek(in, 0, SEEK_END);
    total = ftell(in);
    fseek(in, 0, SEEK_SET);

    out = open_windows_path(dst, (flags & COPY_FILE_FAIL_IF_EXISTS) ? "wbx" : "wb");
    if (out == NULL)
    {
        fclose(in);
        return 0;
    }

    while (ok && (n = fread(buffer, 1, sizeof buffer, in)) > 0)
    {
        if (fwrite(buffer, 1, n, out) != n)
            ok = 0;
        done += n;
        if (ok && progress != NULL
            && progress(total, done, total, done, 1, CALLBACK_CHUNK_FINISHED, NULL, NULL, data) != 0)
            ok = 0;
    }
    if (ferror(in))
        ok = 0;
    fclose(in);
    if (fclose(out) != 0)
        ok = 0;
    return ok;
}
