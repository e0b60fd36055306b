/* Stand-in for the Windows kernel32 profile functions (Get/WritePrivateProfileString) that
   Library.Common.Ini calls. Mono loads it as libkernel32.so. Arguments arrive as UTF-16 strings;
   the file is UTF-8 text, or UTF-16LE after a byte-order mark, with [section] and key=value lines;
   '\' in paths is read as '/'. LoadLibrary loads what dlopen can load and gives NULL for a
   Windows DLL, as Windows does for a missing one. */
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

typedef uint16_t wchar16;

static char *to_utf8(const wchar16 *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 4 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00); }
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* Writes UTF-8 text s into a UTF-16 buffer of size chars, null-terminated; returns chars written. */
static int from_utf8(const char *s, wchar16 *buf, int size)
{
    int n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n < size - 1) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = ((c & 7) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0) { c = ((c & 15) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = ((c & 31) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (n + 2 >= size) break;
            c -= 0x10000; buf[n++] = 0xD800 + (c >> 10); buf[n++] = 0xDC00 + (c & 0x3FF);
        } else buf[n++] = c;
    }
    if (size > 0) buf[n] = 0;
    return n;
}

static int utf16_file; /* whether the file last read was UTF-16LE */

static char *read_file(const wchar16 *wpath)
{
    char *path = to_utf8(wpath);
    for (char *c = path; *c; c++) if (*c == '\\') *c = '/';
    FILE *f = fopen(path, "rb");
    free(path);
    if (!f) return strdup("");
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(len + 1);
    len = fread(text, 1, len, f);
    text[len] = 0;
    fclose(f);
    utf16_file = len >= 2 && (unsigned char)text[0] == 0xFF && (unsigned char)text[1] == 0xFE;
    if (utf16_file) {
        wchar16 *wide = calloc(len / 2 + 1, sizeof(wchar16));
        memcpy(wide, text + 2, len - 2);
        free(text);
        text = to_utf8(wide);
        free(wide);
    }
    return text;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    char *e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r')) *--e = 0;
    return s;
}

/* Finds key in section; returns a malloc'd copy of its value, or NULL. */
static char *lookup(char *text, const char *section, const char *key)
{
    int in = 0;
    for (char *line = strtok(text, "\n"); line; line = strtok(NULL, "\n")) {
        char *l = trim(line);
        if (*l == '[') {
            char *e = strchr(l, ']');
            if (e) *e = 0;
            in = strcasecmp(trim(l + 1), section) == 0;
        } else if (in) {
            char *eq = strchr(l, '=');
            if (!eq) continue;
            *eq = 0;
            if (strcasecmp(trim(l), key) == 0) return strdup(trim(eq + 1));
        }
    }
    return NULL;
}

int GetPrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                             wchar16 *buf, int size, const wchar16 *path)
{
    char *text = read_file(path), *s = to_utf8(section), *k = to_utf8(key);
    char *value = (s && k) ? lookup(text, s, k) : NULL;
    char *d = def ? to_utf8(def) : strdup("");
    int n = from_utf8(value ? value : d, buf, size);
    free(text); free(s); free(k); free(value); free(d);
    return n;
}

int WritePrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *value,
                               const wchar16 *path)
{
    char *text = read_file(path), *s = to_utf8(section), *k = to_utf8(key), *v = to_utf8(value);
    size_t cap = strlen(text) + strlen(s) + (k ? strlen(k) : 0) + (v ? strlen(v) : 0) + 16;
    char *out = malloc(cap), *o = out;
    *o = 0;
    int in = 0, done = 0;
    char *rest = text;
    while (*rest) {
        char *nl = strchr(rest, '\n');
        size_t len = nl ? (size_t)(nl - rest) : strlen(rest);
        char line[len + 1];
        memcpy(line, rest, len);
        line[len] = 0;
        rest += len + (nl ? 1 : 0);
        char copy[len + 1];
        strcpy(copy, line);
        char *l = trim(copy);
        if (*l == '[') {
            if (in && !done && k && v) { o += sprintf(o, "%s=%s\n", k, v); done = 1; }
            char *e = strchr(l, ']');
            if (e) *e = 0;
            in = strcasecmp(trim(l + 1), s) == 0;
            if (in && !k) { done = 1; continue; }
        } else if (in) {
            if (!k) continue;
            char *eq = strchr(l, '=');
            if (eq) {
                *eq = 0;
                if (strcasecmp(trim(l), k) == 0) {
                    if (v && !done) o += sprintf(o, "%s=%s\n", k, v);
                    done = 1;
                    continue;
                }
            }
        }
        o += sprintf(o, "%s\n", line);
    }
    if (!done && k && v) {
        if (!in) o += sprintf(o, "[%s]\n", s);
        o += sprintf(o, "%s=%s\n", k, v);
    }
    char *p = to_utf8(path);
    for (char *c = p; *c; c++) if (*c == '\\') *c = '/';
    FILE *f = fopen(p, "wb");
    int ok = f != NULL;
    if (f && utf16_file) {
        size_t n = strlen(out) + 1;
        wchar16 *wide = malloc(n * sizeof(wchar16));
        int chars = from_utf8(out, wide, n);
        fwrite("\xFF\xFE", 1, 2, f);
        fwrite(wide, sizeof(wchar16), chars, f);
        free(wide);
    } else if (f) fwrite(out, 1, strlen(out), f);
    if (f) fclose(f);
    free(p); free(text); free(s); free(k); free(v); free(out);
    return ok;
}

int GetPrivateProfileString(const wchar16 *a, const wchar16 *b, const wchar16 *c, wchar16 *d, int e, const wchar16 *f)
{ return GetPrivateProfileStringW(a, b, c, d, e, f); }
int WritePrivateProfileString(const wchar16 *a, const wchar16 *b, const wchar16 *c, const wchar16 *d)
{ return WritePrivateProfileStringW(a, b, c, d); }

void *LoadLibrary(const char *path)
{
    if (!path) return NULL;
    char *copy = strdup(path);
    for (char *p = copy; *p; p++) if (*p == '\\') *p = '/';
    void *module = dlopen(copy, RTLD_LAZY);
    free(copy);
    return module;
}
