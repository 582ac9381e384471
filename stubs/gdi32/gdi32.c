/*
 * Stand-in for the Windows GDI font calls of the PDF library (outside code: gdi32.dll, reached through DllImport
 * in 011_GARSALIX/src/pdf4net_symbol04/pdf4net_symbol03.cs and Graphics/Fonts/TrueTypeFont.cs). Mono maps gdi32 to
 * libgdiplus, which has none of these entry points. Built with gcc as libgdi32.so in the program's folder; the
 * program's own config (ScanToPDF.exe.config, from 011_GARSALIX/App.config) maps its gdi32.dll here, so the
 * gdi32 calls of System.Drawing and Windows.Forms keep Mono's map. Only the entry points that the program calls
 * are exported: CreateDC, SelectObject, GetFontData, DeleteObject, DeleteDC.
 *
 * A device context holds the font selected into it. The font handle is what Mono's Font.ToHfont gives: the GDI+
 * font of libgdiplus. SelectObject reads its family name and style (GdipGetFamily, GdipGetFamilyName,
 * GdipGetFontStyle), asks fontconfig for the installed TrueType font file that matches them best (as Windows
 * maps a face to an installed font) and loads that file. GetFontData serves it as GDI does: table 0 is the whole
 * file, else the table whose tag is the four characters of the number in little-endian order ('cmap' is
 * 0x70616d63), from the face's table directory (also in a TrueType collection); a null buffer asks for the size;
 * GDI_ERROR (0xFFFFFFFF) when there is no such table. SelectObject returns the font selected before (for a new
 * context, its default font, which holds no file). DeleteObject leaves the handle to its Font (Mono's ToHfont
 * hands out the Font's own object, which Font.Dispose frees). DeleteDC frees the context, after which its handle
 * fails every call (GDI_ERROR, NULL, 0) as an invalid GDI handle does.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <pthread.h>
#include <fontconfig/fontconfig.h>

#define GDI_ERROR 0xFFFFFFFFu

/* GDI+ flat API of libgdiplus (the font handle's owner). */
extern int GdipGetFamily(void *font, void **family);
extern int GdipGetFamilyName(const void *family, uint16_t name[32], uint16_t language);
extern int GdipGetFontStyle(void *font, int *style);
extern int GdipDeleteFontFamily(void *family);

static char defaultFont; /* the font a new device context holds: none to read */

typedef struct DC {
    void *font;             /* selected font handle */
    unsigned char *data;    /* its font file */
    long size;
    int face;               /* face index in a collection */
    struct DC *next;
} DC;

/* The live device contexts: as in GDI, a deleted or unknown handle fails the call. */
static DC *contexts;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static DC *Find(void *hdc)
{
    DC *dc;
    for (dc = contexts; dc && dc != hdc; dc = dc->next)
        ;
    return dc;
}

static uint32_t be32(const unsigned char *p) { return ((uint32_t)p[0] << 24) | (p[1] << 16) | (p[2] << 8) | p[3]; }
static uint16_t be16(const unsigned char *p) { return (uint16_t)((p[0] << 8) | p[1]); }

void *CreateDC(const char *driver, const char *device, const char *output, void *initData)
{
    DC *dc = calloc(1, sizeof(DC));
    if (!dc)
        return NULL;
    dc->font = &defaultFont;
    pthread_mutex_lock(&lock);
    dc->next = contexts;
    contexts = dc;
    pthread_mutex_unlock(&lock);
    return dc;
}

/* The file (and face index) of the installed TrueType font that fontconfig matches to the GDI+ font. */
static char *MatchFontFile(void *font, int *face)
{
    void *family = NULL;
    uint16_t wname[32] = { 0 };
    char name[3 * 32 + 1];
    int style = 0, i, n = 0;
    if (GdipGetFamily(font, &family) != 0)
        return NULL;
    GdipGetFamilyName(family, wname, 0);
    GdipDeleteFontFamily(family);
    GdipGetFontStyle(font, &style);
    for (i = 0; i < 32 && wname[i]; i++)
    {
        uint16_t c = wname[i];
        if (c < 0x80) name[n++] = (char)c;
        else if (c < 0x800) { name[n++] = (char)(0xC0 | (c >> 6)); name[n++] = (char)(0x80 | (c & 0x3F)); }
        else { name[n++] = (char)(0xE0 | (c >> 12)); name[n++] = (char)(0x80 | ((c >> 6) & 0x3F)); name[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    name[n] = 0;

    FcPattern *pattern = FcPatternCreate();
    FcPatternAddString(pattern, FC_FAMILY, (const FcChar8 *)name);
    FcPatternAddInteger(pattern, FC_WEIGHT, (style & 1) ? FC_WEIGHT_BOLD : FC_WEIGHT_REGULAR);
    FcPatternAddInteger(pattern, FC_SLANT, (style & 2) ? FC_SLANT_ITALIC : FC_SLANT_ROMAN);
    FcPatternAddString(pattern, FC_FONTFORMAT, (const FcChar8 *)"TrueType");
    FcConfigSubstitute(NULL, pattern, FcMatchPattern);
    FcDefaultSubstitute(pattern);
    FcResult result;
    FcPattern *match = FcFontMatch(NULL, pattern, &result);
    char *file = NULL;
    FcChar8 *path;
    if (match && FcPatternGetString(match, FC_FILE, 0, &path) == FcResultMatch)
    {
        file = strdup((const char *)path);
        if (FcPatternGetInteger(match, FC_INDEX, 0, face) != FcResultMatch)
            *face = 0;
    }
    if (match)
        FcPatternDestroy(match);
    FcPatternDestroy(pattern);
    return file;
}

void *SelectObject(void *hdc, void *object)
{
    pthread_mutex_lock(&lock);
    DC *dc = Find(hdc);
    pthread_mutex_unlock(&lock);
    if (!dc || !object)
        return NULL;
    void *previous = dc->font;
    unsigned char *data = NULL;
    long size = 0;
    int face = 0;
    if (object != &defaultFont)
    {
        char *file = MatchFontFile(object, &face);
        FILE *f = file ? fopen(file, "rb") : NULL;
        free(file);
        if (!f)
            return NULL;
        fseek(f, 0, SEEK_END);
        size = ftell(f);
        fseek(f, 0, SEEK_SET);
        data = size > 0 ? malloc(size) : NULL;
        if (!data || fread(data, 1, size, f) != (size_t)size)
        {
            free(data);
            fclose(f);
            return NULL;
        }
        fclose(f);
    }
    free(dc->data);
    dc->data = data;
    dc->size = size;
    dc->face = face;
    dc->font = object;
    return previous;
}

uint32_t GetFontData(void *hdc, uint32_t table, uint32_t offset, void *buffer, uint32_t length)
{
    pthread_mutex_lock(&lock);
    DC *dc = Find(hdc);
    pthread_mutex_unlock(&lock);
    if (!dc || !dc->data)
        return GDI_ERROR;
    long start = 0, size = dc->size;
    if (table != 0 && table != 0x66637474u) /* 'ttcf': the whole collection */
    {
        long dir = 0;
        if (size >= 12 && memcmp(dc->data, "ttcf", 4) == 0)
        {
            if ((long)be32(dc->data + 8) <= dc->face || 16 + 4L * dc->face > size)
                return GDI_ERROR;
            dir = be32(dc->data + 12 + 4 * dc->face);
        }
        if (dir + 12 > dc->size)
            return GDI_ERROR;
        int count = be16(dc->data + dir + 4), i;
        const unsigned char tag[4] = { table & 0xFF, (table >> 8) & 0xFF, (table >> 16) & 0xFF, table >> 24 };
        for (i = 0; i < count && dir + 12 + 16L * (i + 1) <= dc->size; i++)
        {
            const unsigned char *entry = dc->data + dir + 12 + 16 * i;
            if (memcmp(entry, tag, 4) == 0)
                break;
        }
        if (i == count || dir + 12 + 16L * (i + 1) > dc->size)
            return GDI_ERROR;
        start = be32(dc->data + dir + 12 + 16 * i + 8);
        size = be32(dc->data + dir + 12 + 16 * i + 12);
        if (start + size > dc->size)
            return GDI_ERROR;
    }
    if (offset > size)
        return GDI_ERROR;
    size -= offset;
    if (!buffer || length == 0)
        return (uint32_t)size;
    if (length < size)
        size = length;
    memcpy(buffer, dc->data + start + offset, size);
    return (uint32_t)size;
}

int DeleteObject(void *object)
{
    return object != NULL;
}

int DeleteDC(void *hdc)
{
    DC **link, *dc = NULL;
    pthread_mutex_lock(&lock);
    for (link = &contexts; *link; link = &(*link)->next)
        if (*link == hdc)
        {
            dc = *link;
            *link = dc->next;
            break;
        }
    pthread_mutex_unlock(&lock);
    if (!dc)
        return 0;
    free(dc->data);
    free(dc);
    return 1;
}
