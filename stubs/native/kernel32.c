/*
 * Stand-in for Windows' kernel32 GetPrivateProfileStringW on this machine (Linux, Mono).
 * Built into libKernel32.so beside GalvoNor.exe, where Mono finds DllImport("Kernel32").
 * As on Windows: UTF-16 arguments, section and key matched case-insensitively, the default
 * when absent, the result truncated to the buffer (which is overwritten), the number of
 * characters copied returned. The file is read as UTF-8 and '\' in its path as '/'.
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef unsigned short WCHAR;

/* Converts between UTF-16LE and UTF-8; the result is malloc'ed and NUL-terminated. */
static char *convert(const char *to, const char *from, const char *in, size_t inBytes, size_t *outBytes)
{
    size_t size = inBytes * 2 + 4, left = size;
    char *out = calloc(1, size), *p = out;
    iconv_t cd = iconv_open(to, from);
    iconv(cd, (char **)&in, &inBytes, &p, &left);
    iconv_close(cd);
    if (outBytes)
        *outBytes = size - left;
    return out;
}

static size_t wlen(const WCHAR *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

static char *toUtf8(const WCHAR *s)
{
    return s ? convert("UTF-8", "UTF-16LE", (const char *)s, wlen(s) * 2, NULL) : NULL;
}

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t')
        s++;
    end = s + strlen(s);
    while (end > s && strchr(" \t\r\n", end[-1]))
        *--end = '\0';
    return s;
}

/* The value of key in section, or NULL: a copy the caller frees. */
static char *lookup(const char *path, const char *section, const char *key)
{
    char line[4096], *found = NULL;
    int inSection = 0;
    FILE *f = fopen(path, "r");
    if (!f)
        return NULL;
    while (!found && fgets(line, sizeof line, f))
    {
        char *s = line, *eq;
        if (!strncmp(s, "\xEF\xBB\xBF", 3))
            s += 3;
        s = trim(s);
        if (*s == '[')
        {
            char *close = strchr(s, ']');
            if (close)
                *close = '\0';
            inSection = !strcasecmp(trim(s + 1), section);
        }
        else if (inSection && *s != ';' && (eq = strchr(s, '=')))
        {
            *eq = '\0';
            if (!strcasecmp(trim(s), key))
                found = strdup(trim(eq + 1));
        }
    }
    fclose(f);
    return found;
}

int GetPrivateProfileStringW(const WCHAR *appName, const WCHAR *keyName, const WCHAR *defaultValue,
                             WCHAR *returned, unsigned int size, const WCHAR *fileName)
{
    char *path = toUtf8(fileName), *section = toUtf8(appName), *key = toUtf8(keyName), *value = NULL, *p;
    size_t bytes, count;
    WCHAR *wide;
    for (p = path; p && *p; p++)
        if (*p == '\\')
            *p = '/';
    if (path && section && key)
        value = lookup(path, section, key);
    if (!value)
        value = defaultValue ? toUtf8(defaultValue) : strdup("");
    count = strlen(value);
    /* a value in matching quotes loses them, as on Windows */
    if (count >= 2 && (value[0] == '"' || value[0] == '\'') && value[count - 1] == value[0])
    {
        memmove(value, value + 1, count - 2);
        value[count - 2] = '\0';
    }
    wide = (WCHAR *)convert("UTF-16LE", "UTF-8", value, strlen(value), &bytes);
    count = bytes / 2;
    if (size == 0)
        count = 0;
    else
    {
        if (count > size - 1)
            count = size - 1;
        memcpy(returned, wide, count * 2);
        returned[count] = 0;
    }
    free(wide);
    free(value);
    free(path);
    free(section);
    free(key);
    return (int)count;
}

int GetPrivateProfileString(const WCHAR *a, const WCHAR *k, const WCHAR *d, WCHAR *r, unsigned int n, const WCHAR *f)
{
    return GetPrivateProfileStringW(a, k, d, r, n, f);
}
