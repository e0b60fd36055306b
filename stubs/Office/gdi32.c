/* Stand-in for the Windows gdi32 functions AddFontResource that Library.Common.FontManager calls
   and GetDeviceCaps that SpotLight calls (Library.dll.config maps gdi32 here). AddFontResource
   counts the fonts a font file adds: one for a readable .ttf file, none otherwise; the font itself
   is read by .NET's PrivateFontCollection. GetDeviceCaps answers a 96 DPI screen. */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>

int AddFontResourceW(const uint16_t *path)
{
    char name[4096];
    int n = 0;
    for (int i = 0; path[i] && n < 4090; i++) {
        uint32_t c = path[i];
        if (c >= 0xD800 && c < 0xDC00 && path[i + 1]) c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
        if (c == '\\') name[n++] = '/';
        else if (c < 0x80) name[n++] = c;
        else if (c < 0x800) { name[n++] = 0xC0 | (c >> 6); name[n++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { name[n++] = 0xE0 | (c >> 12); name[n++] = 0x80 | ((c >> 6) & 0x3F); name[n++] = 0x80 | (c & 0x3F); }
        else { name[n++] = 0xF0 | (c >> 18); name[n++] = 0x80 | ((c >> 12) & 0x3F); name[n++] = 0x80 | ((c >> 6) & 0x3F); name[n++] = 0x80 | (c & 0x3F); }
    }
    name[n] = 0;
    FILE *f = fopen(name, "rb");
    if (!f) return 0;
    unsigned char head[4] = {0};
    size_t got = fread(head, 1, 4, f);
    fclose(f);
    /* TrueType files start with 00 01 00 00 or "true"; OpenType with "OTTO". */
    return got == 4 && ((head[0] == 0 && head[1] == 1) || (head[0] == 't' && head[1] == 'r') || (head[0] == 'O' && head[1] == 'T'));
}

/* LOGPIXELSX (88) and LOGPIXELSY (90): 96 logical pixels per inch. */
int GetDeviceCaps(void *dc, int index)
{
    return index == 88 || index == 90 ? 96 : 0;
}
