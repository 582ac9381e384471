/*
 * Stand-in for the EZTwain scanner library (outside code: Eztwain3.dll, reached through DllImport in
 * 011_GARSALIX/src/Vallator/Twain/EZTwain/NativeMethods.cs) together with the TWAIN source manager and a scanner
 * driver. Built with gcc as libEztwain3.so in the program's folder, where Mono serves DllImport("Eztwain3.dll").
 * Only the entry points that the program calls are exported.
 *
 * It acts as one scanner, "Folder scanner", whose pages are the image files of the folder named by the environment
 * variable SCANTOPDF_SCANNER_FOLDER (no variable or no such folder: no TWAIN, no source). Each batch (from opening
 * the source until it is closed) feeds the image files of that folder in file-name order, up to the transfer
 * count. Page formats: BMP (uncompressed 1, 4, 8, 24 and 32 bit, own reader), PNG (libpng) and JPEG (libjpeg).
 * TWAIN_Acquire returns each page as a DIB: a handle that is the address of a packed DIB (BITMAPINFOHEADER,
 * palette, bottom-up rows padded to 4 bytes), in the pixel type set (black and white at the threshold, grey, or
 * colour; by default as in the file). The resolution is the file's, else the one set with TWAIN_SetResolution.
 * DIB_WriteToBuffer writes a DIB as a BMP file (format 0); DIB_Size gives the size of the packed DIB.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <dirent.h>
#include <strings.h>
#include <png.h>
#include <jpeglib.h>
#include <setjmp.h>

#define SOURCE_NAME "Folder scanner"
#define TWON_ENUMERATION 4
#define TWON_RANGE 6
#define ICAP_PIXELTYPE 0x0101
#define ICAP_BRIGHTNESS 0x1101
#define ICAP_CONTRAST 0x1103
#define ICAP_ORIENTATION 0x1110
#define ICAP_XRESOLUTION 0x1118
#define ICAP_YRESOLUTION 0x1119
#define ICAP_SUPPORTEDSIZES 0x1122
#define ICAP_THRESHOLD 0x1123

#pragma pack(push, 1)
typedef struct {
    uint32_t biSize; int32_t biWidth; int32_t biHeight; uint16_t biPlanes; uint16_t biBitCount;
    uint32_t biCompression; uint32_t biSizeImage; int32_t biXPelsPerMeter; int32_t biYPelsPerMeter;
    uint32_t biClrUsed; uint32_t biClrImportant;
} BIH;
#pragma pack(pop)

/* Session state (TWAIN states: 3 manager open, 4 source open, 5 source enabled, 6 transfer ready). */
static int state = 3;
static int multiTransfer = 0, xferCount = -1, xfersDone = 0, pageIndex = 0;
static int pixelType = -1;            /* -1: as in the file, 0 BW, 1 grey, 2 colour */
static double resolution = 200.0, threshold = 128.0, brightness = 0.0, contrast = 0.0;
static int lastError = 0, logOn = 0, sourceListPos = -1, openContainers = 0;
static int openDibs = 0;
static char logFolder[1024] = "";

static const char *folder(void)
{
    const char *f = getenv("SCANTOPDF_SCANNER_FOLDER");
    DIR *d;
    if (f == NULL || *f == 0) return NULL;
    d = opendir(f);
    if (d == NULL) return NULL;
    closedir(d);
    return f;
}

static void logline(const char *what)
{
    char path[1200];
    FILE *fp;
    if (!logOn) return;
    snprintf(path, sizeof path, "%s/%s", logFolder[0] ? logFolder : ".", "eztwain.log");
    fp = fopen(path, "a");
    if (fp) { fprintf(fp, "%s (state %d)\n", what, state); fclose(fp); }
}

static int is_page(const char *name)
{
    const char *dot = strrchr(name, '.');
    if (dot == NULL || name[0] == '.') return 0;
    return !strcasecmp(dot, ".bmp") || !strcasecmp(dot, ".png") || !strcasecmp(dot, ".jpg") || !strcasecmp(dot, ".jpeg");
}

static int cmpstr(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* Path of page n of the folder in name order, or 0 when there is none. */
static int page_path(int n, char *out, size_t size)
{
    const char *f = folder();
    DIR *d;
    struct dirent *e;
    char **names = NULL;
    int count = 0, cap = 0, found = 0, i;
    if (f == NULL || (d = opendir(f)) == NULL) return 0;
    while ((e = readdir(d)) != NULL) {
        if (!is_page(e->d_name)) continue;
        if (count == cap) { cap = cap ? cap * 2 : 16; names = realloc(names, cap * sizeof *names); }
        names[count++] = strdup(e->d_name);
    }
    closedir(d);
    qsort(names, count, sizeof *names, cmpstr);
    if (n < count) { snprintf(out, size, "%s/%s", f, names[n]); found = 1; }
    for (i = 0; i < count; i++) free(names[i]);
    free(names);
    return found;
}

/* ---- images: decoded to 8-bit grey or 24-bit BGR rows, top-down ---- */
typedef struct { int w, h, channels; double dpiX, dpiY; unsigned char *px; } Image;

static void image_from_bmp(FILE *fp, Image *im)
{
    unsigned char fh[14];
    BIH bih;
    unsigned char pal[256 * 4];
    int x, y, stride, bottomUp, colours = 0;
    unsigned char *row;
    if (fread(fh, 1, 14, fp) != 14 || fh[0] != 'B' || fh[1] != 'M') return;
    if (fread(&bih, 1, sizeof bih, fp) != sizeof bih || bih.biCompression != 0) return;
    if (bih.biBitCount <= 8) {
        colours = bih.biClrUsed ? (int)bih.biClrUsed : 1 << bih.biBitCount;
        fseek(fp, 14 + bih.biSize, SEEK_SET);
        if (fread(pal, 4, colours, fp) != (size_t)colours) return;
    }
    fseek(fp, fh[10] | fh[11] << 8 | fh[12] << 16 | fh[13] << 24, SEEK_SET);
    im->w = bih.biWidth; bottomUp = bih.biHeight > 0; im->h = bottomUp ? bih.biHeight : -bih.biHeight;
    im->channels = 3;
    im->dpiX = bih.biXPelsPerMeter * 0.0254; im->dpiY = bih.biYPelsPerMeter * 0.0254;
    stride = ((im->w * bih.biBitCount + 31) / 32) * 4;
    row = malloc(stride);
    im->px = malloc((size_t)im->w * im->h * 3);
    for (y = 0; y < im->h; y++) {
        unsigned char *dst = im->px + (size_t)(bottomUp ? im->h - 1 - y : y) * im->w * 3;
        if (fread(row, 1, stride, fp) != (size_t)stride) memset(row, 0, stride);
        for (x = 0; x < im->w; x++) {
            unsigned char *c;
            int idx;
            switch (bih.biBitCount) {
            case 1: idx = (row[x / 8] >> (7 - x % 8)) & 1; c = pal + idx * 4; break;
            case 4: idx = (row[x / 2] >> (x % 2 ? 0 : 4)) & 15; c = pal + idx * 4; break;
            case 8: c = pal + row[x] * 4; break;
            case 24: c = row + x * 3; break;
            case 32: c = row + x * 4; break;
            default: c = row; break;
            }
            dst[x * 3] = c[0]; dst[x * 3 + 1] = c[1]; dst[x * 3 + 2] = c[2];
        }
    }
    free(row);
}

static void image_from_png(const char *path, Image *im)
{
    png_image png;
    FILE *fp;
    memset(&png, 0, sizeof png);
    png.version = PNG_IMAGE_VERSION;
    if (!png_image_begin_read_from_file(&png, path)) return;
    im->channels = (png.format & PNG_FORMAT_FLAG_COLOR) ? 3 : 1;
    png.format = im->channels == 3 ? PNG_FORMAT_BGR : PNG_FORMAT_GRAY;
    im->w = png.width; im->h = png.height;
    im->px = malloc(PNG_IMAGE_SIZE(png));
    if (!png_image_finish_read(&png, NULL, im->px, 0, NULL)) { free(im->px); im->px = NULL; return; }
    /* Resolution from the pHYs chunk, when in pixels per metre. */
    fp = fopen(path, "rb");
    if (fp) {
        unsigned char b[8];
        if (fread(b, 1, 8, fp) == 8)
            while (fread(b, 1, 8, fp) == 8) {
                uint32_t len = (uint32_t)b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
                if (!memcmp(b + 4, "pHYs", 4)) {
                    unsigned char p[9];
                    if (fread(p, 1, 9, fp) == 9 && p[8] == 1) {
                        im->dpiX = ((uint32_t)p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]) * 0.0254;
                        im->dpiY = ((uint32_t)p[4] << 24 | p[5] << 16 | p[6] << 8 | p[7]) * 0.0254;
                    }
                    break;
                }
                if (!memcmp(b + 4, "IDAT", 4)) break;
                fseek(fp, len + 4, SEEK_CUR);
            }
        fclose(fp);
    }
}

struct jerr { struct jpeg_error_mgr mgr; jmp_buf jump; };
static void jpeg_fail(j_common_ptr cinfo) { longjmp(((struct jerr *)cinfo->err)->jump, 1); }

static void image_from_jpeg(FILE *fp, Image *im)
{
    struct jpeg_decompress_struct cinfo;
    struct jerr err;
    int x;
    cinfo.err = jpeg_std_error(&err.mgr);
    err.mgr.error_exit = jpeg_fail;
    if (setjmp(err.jump)) { jpeg_destroy_decompress(&cinfo); free(im->px); im->px = NULL; return; }
    jpeg_create_decompress(&cinfo);
    jpeg_stdio_src(&cinfo, fp);
    jpeg_read_header(&cinfo, TRUE);
    cinfo.out_color_space = cinfo.num_components == 1 ? JCS_GRAYSCALE : JCS_RGB;
    jpeg_start_decompress(&cinfo);
    im->w = cinfo.output_width; im->h = cinfo.output_height; im->channels = cinfo.output_components;
    if (cinfo.density_unit == 1) { im->dpiX = cinfo.X_density; im->dpiY = cinfo.Y_density; }
    else if (cinfo.density_unit == 2) { im->dpiX = cinfo.X_density * 2.54; im->dpiY = cinfo.Y_density * 2.54; }
    im->px = malloc((size_t)im->w * im->h * im->channels);
    while (cinfo.output_scanline < cinfo.output_height) {
        unsigned char *row = im->px + (size_t)cinfo.output_scanline * im->w * im->channels;
        jpeg_read_scanlines(&cinfo, &row, 1);
        if (im->channels == 3)
            for (x = 0; x < im->w; x++) { unsigned char t = row[x * 3]; row[x * 3] = row[x * 3 + 2]; row[x * 3 + 2] = t; }
    }
    jpeg_finish_decompress(&cinfo);
    jpeg_destroy_decompress(&cinfo);
}

static int load_image(const char *path, Image *im)
{
    const char *dot = strrchr(path, '.');
    FILE *fp;
    memset(im, 0, sizeof *im);
    if (!strcasecmp(dot, ".png")) image_from_png(path, im);
    else if ((fp = fopen(path, "rb")) != NULL) {
        if (!strcasecmp(dot, ".bmp")) image_from_bmp(fp, im); else image_from_jpeg(fp, im);
        fclose(fp);
    }
    return im->px != NULL && im->w > 0 && im->h > 0;
}

/* Packs the image as a DIB of the asked pixel type; brightness and contrast (-1000..1000) are applied. */
static void *make_dib(Image *im)
{
    int type = pixelType >= 0 ? pixelType : (im->channels == 1 ? 1 : 2);
    int bits = type == 0 ? 1 : type == 1 ? 8 : 24;
    int colours = type == 0 ? 2 : type == 1 ? 256 : 0;
    int stride = ((im->w * bits + 31) / 32) * 4, x, y, i;
    size_t size = sizeof(BIH) + colours * 4 + (size_t)stride * im->h;
    unsigned char *dib = calloc(1, size), *pal = dib + sizeof(BIH), *bitsp = pal + colours * 4;
    BIH *h = (BIH *)dib;
    double dpiX = im->dpiX > 1 ? im->dpiX : resolution, dpiY = im->dpiY > 1 ? im->dpiY : resolution;
    double c = (contrast + 1000.0) / 1000.0, b = brightness * 255.0 / 2000.0;
    h->biSize = sizeof(BIH); h->biWidth = im->w; h->biHeight = im->h; h->biPlanes = 1; h->biBitCount = bits;
    h->biSizeImage = stride * im->h; h->biClrUsed = colours;
    h->biXPelsPerMeter = (int32_t)(dpiX / 0.0254 + 0.5); h->biYPelsPerMeter = (int32_t)(dpiY / 0.0254 + 0.5);
    for (i = 0; i < colours; i++) { int v = colours == 2 ? i * 255 : i; pal[i * 4] = pal[i * 4 + 1] = pal[i * 4 + 2] = v; }
    for (y = 0; y < im->h; y++) {
        unsigned char *src = im->px + (size_t)y * im->w * im->channels;
        unsigned char *dst = bitsp + (size_t)(im->h - 1 - y) * stride;
        for (x = 0; x < im->w; x++) {
            unsigned char *p = src + x * im->channels;
            double v[3];
            int k;
            for (k = 0; k < 3; k++) {
                v[k] = (p[im->channels == 3 ? k : 0] - 128.0) * c + 128.0 + b;
                if (v[k] < 0) v[k] = 0;
                if (v[k] > 255) v[k] = 255;
            }
            if (type == 2) { dst[x * 3] = (unsigned char)v[0]; dst[x * 3 + 1] = (unsigned char)v[1]; dst[x * 3 + 2] = (unsigned char)v[2]; }
            else {
                double grey = 0.114 * v[0] + 0.587 * v[1] + 0.299 * v[2];
                if (type == 1) dst[x] = (unsigned char)grey;
                else if (grey >= threshold) dst[x / 8] |= 0x80 >> (x % 8);
            }
        }
    }
    openDibs++;
    return dib;
}

static int dib_size(const BIH *h)
{
    int colours = h->biBitCount <= 8 ? (h->biClrUsed ? (int)h->biClrUsed : 1 << h->biBitCount) : 0;
    int stride = ((h->biWidth * h->biBitCount + 31) / 32) * 4;
    return (int)(h->biSize + colours * 4 + stride * (h->biHeight < 0 ? -h->biHeight : h->biHeight));
}

/* ---- session ---- */
int TWAIN_IsAvailable(void) { return folder() != NULL; }
int TWAIN_State(void) { return state; }
void TWAIN_SetMultiTransfer(int yes) { multiTransfer = yes != 0; }
void TWAIN_SetHideUI(int hide) { (void)hide; /* this source has no user interface */ }
void TWAIN_DisableParent(int yes) { (void)yes; }
int TWAIN_SetIndicators(int visible) { (void)visible; return 1; }
void TWAIN_ApplicationLicense(const char *title, int key) { (void)title; (void)key; }
int TWAIN_LastErrorCode(void) { return lastError; }
void TWAIN_ClearError(void) { lastError = 0; }
int TWAIN_ReportLeaks(void) { return openDibs > 0 || openContainers > 0; }
void TWAIN_LogFile(int on) { logOn = on != 0; logline(on ? "log on" : "log off"); }
int TWAIN_SetLogFolder(const char *f) { snprintf(logFolder, sizeof logFolder, "%s", f ? f : ""); return 1; }

int TWAIN_OpenDefaultSource(void)
{
    if (state >= 4) return 1;
    if (folder() == NULL) { lastError = 1; return 0; }
    state = 4; xfersDone = 0; pageIndex = 0;
    logline("source opened");
    return 1;
}

int TWAIN_OpenSource(const char *name)
{
    if (name != NULL && *name && strcmp(name, SOURCE_NAME) != 0) { lastError = 1; return 0; }
    return TWAIN_OpenDefaultSource();
}

int TWAIN_CloseSource(void)
{
    if (state < 4) return 0;
    state = 3;
    logline("source closed");
    return 1;
}

void TWAIN_Shutdown(void) { state = 3; }
int TWAIN_AbortAllPendingXfers(void) { if (state >= 6) state = 5; return 1; }
int TWAIN_SetXferCount(int n) { xferCount = n; return 1; }
int TWAIN_SetAutoScan(int yes) { (void)yes; return 1; }

int TWAIN_SelectImageSource(void *hwnd)
{
    (void)hwnd;
    /* The one source is selected when it exists. */
    return folder() != NULL;
}

int TWAIN_GetSourceList(void) { sourceListPos = 0; return folder() != NULL; }
const char *TWAIN_NextSourceName(void)
{
    if (sourceListPos == 0 && folder() != NULL) { sourceListPos = 1; return SOURCE_NAME; }
    sourceListPos = 1;
    return "";
}
const char *TWAIN_DefaultSourceName(void) { return folder() != NULL ? SOURCE_NAME : NULL; }
void TWAIN_GetSourceName(char *name) { strcpy(name, state >= 4 ? SOURCE_NAME : ""); }

void *TWAIN_Acquire(void *hwnd)
{
    char path[2048];
    Image im;
    void *dib = NULL;
    (void)hwnd;
    if (state < 4 && !TWAIN_OpenDefaultSource()) return NULL;
    state = 5;
    while ((xferCount < 0 || xfersDone < xferCount) && page_path(pageIndex, path, sizeof path)) {
        pageIndex++;
        if (load_image(path, &im)) {
            dib = make_dib(&im);
            free(im.px);
            xfersDone++;
            logline(path);
            break;
        }
        lastError = 2;   /* not a readable page: fed through, next one */
    }
    /* Another page pending keeps the transfer-ready state in a multi-page session. */
    if (dib != NULL && multiTransfer && (xferCount < 0 || xfersDone < xferCount) && page_path(pageIndex, path, sizeof path)) state = 6;
    else state = 5;
    return dib;
}

/* ---- settings ---- */
int TWAIN_SetUnits(int units) { return units == 0; /* inches */ }
int TWAIN_SetPixelType(int t) { if (t < 0 || t > 2) return 0; pixelType = t; return 1; }
int TWAIN_SetPixelFlavor(int flavor) { return flavor == 0; }
int TWAIN_SetResolution(double dpi) { if (dpi <= 0) return 0; resolution = dpi; return 1; }
int TWAIN_SetContrast(double v) { if (v < -1000 || v > 1000) return 0; contrast = v; return 1; }
int TWAIN_SetBrightness(double v) { if (v < -1000 || v > 1000) return 0; brightness = v; return 1; }
int TWAIN_SetThreshold(double v) { if (v < 0 || v > 255) return 0; threshold = v; return 1; }
int TWAIN_SetAutoBright(int on) { if (on) brightness = 0; return 1; }
void TWAIN_SetAutoNegate(int yes) { (void)yes; }
int TWAIN_SetPaperSize(int paper) { (void)paper; return 1; /* pages keep the size of their file */ }
void TWAIN_SetRegion(double l, double t, double r, double b) { (void)l; (void)t; (void)r; (void)b; }
int TWAIN_HasFeeder(void) { return 1; }
int TWAIN_SelectFeeder(int yes) { return yes != 0; }
int TWAIN_SetAutoFeed(int yes) { (void)yes; return 1; }
int TWAIN_GetDuplexSupport(void) { return 0; }
int TWAIN_EnableDuplex(int yes) { return yes == 0; }
int TWAIN_HasControllableUI(void) { return 0; }
int TWAIN_SetCapOneValue(int cap, int itemType, int value)
{
    (void)itemType;
    if (cap == ICAP_PIXELTYPE) return TWAIN_SetPixelType(value);
    return cap == ICAP_ORIENTATION;
}

/* Capability containers: handles are 1-based indexes of this table. */
typedef struct { int used, format, count; double values[16], min, max, step, def; } Container;
static Container containers[32];

int TWAIN_Get(int cap)
{
    static const double res[] = { 75, 100, 150, 200, 300, 400, 600 };
    Container c;
    int i;
    memset(&c, 0, sizeof c);
    c.format = TWON_ENUMERATION;
    switch (cap) {
    case ICAP_XRESOLUTION: case ICAP_YRESOLUTION:
        c.count = 7; for (i = 0; i < 7; i++) c.values[i] = res[i]; c.def = 200; break;
    case ICAP_PIXELTYPE: c.count = 3; for (i = 0; i < 3; i++) c.values[i] = i; c.def = 2; break;
    case ICAP_ORIENTATION: c.count = 1; c.values[0] = 0; break;
    case ICAP_SUPPORTEDSIZES: c.count = 1; c.values[0] = 0; break;
    case ICAP_BRIGHTNESS: case ICAP_CONTRAST: c.format = TWON_RANGE; c.min = -1000; c.max = 1000; c.step = 1; break;
    case ICAP_THRESHOLD: c.format = TWON_RANGE; c.min = 0; c.max = 255; c.step = 1; c.def = 128; break;
    default: return 0;
    }
    if (state < 4) return 0;
    for (i = 0; i < 32; i++)
        if (!containers[i].used) { containers[i] = c; containers[i].used = 1; openContainers++; return i + 1; }
    return 0;
}

static Container *container(int h) { return h >= 1 && h <= 32 && containers[h - 1].used ? &containers[h - 1] : NULL; }
int TWAIN_Reset(int cap)
{
    if (cap == ICAP_XRESOLUTION || cap == ICAP_YRESOLUTION) resolution = 200;
    else if (cap == ICAP_PIXELTYPE) pixelType = -1;
    else if (cap == ICAP_BRIGHTNESS) brightness = 0;
    else if (cap == ICAP_CONTRAST) contrast = 0;
    else if (cap == ICAP_THRESHOLD) threshold = 128;
    return 1;
}
void TWAIN_ResetAll(void) { resolution = 200; pixelType = -1; brightness = contrast = 0; threshold = 128; }
void CONTAINER_Free(int h) { Container *c = container(h); if (c) { c->used = 0; openContainers--; } }
int CONTAINER_Format(int h) { Container *c = container(h); return c ? c->format : 0; }
int CONTAINER_ItemCount(int h) { Container *c = container(h); return c ? (c->format == TWON_RANGE ? (int)((c->max - c->min) / c->step) + 1 : c->count) : 0; }
double CONTAINER_FloatValue(int h, int n)
{
    Container *c = container(h);
    if (c == NULL || n < 0 || n >= CONTAINER_ItemCount(h)) return 0;
    return c->format == TWON_RANGE ? c->min + n * c->step : c->values[n];
}
int CONTAINER_IntValue(int h, int n) { return (int)CONTAINER_FloatValue(h, n); }
double CONTAINER_DefaultValue(int h) { Container *c = container(h); return c ? c->def : 0; }
double CONTAINER_MinValue(int h) { Container *c = container(h); return c ? (c->format == TWON_RANGE ? c->min : c->values[0]) : 0; }
double CONTAINER_MaxValue(int h) { Container *c = container(h); return c ? (c->format == TWON_RANGE ? c->max : c->values[c->count - 1]) : 0; }
double CONTAINER_StepSize(int h) { Container *c = container(h); return c && c->format == TWON_RANGE ? c->step : 0; }
int CONTAINER_IsValid(int h) { return container(h) != NULL; }

/* ---- DIBs ---- */
int DIB_Size(void *hdib) { return hdib ? dib_size((BIH *)hdib) : 0; }
double DIB_XResolution(void *hdib) { return hdib ? ((BIH *)hdib)->biXPelsPerMeter * 0.0254 : 0; }
double DIB_YResolution(void *hdib) { return hdib ? ((BIH *)hdib)->biYPelsPerMeter * 0.0254 : 0; }
void DIB_Free(void *hdib) { if (hdib) { free(hdib); openDibs--; } }

/* Writes the DIB as a file of format nFormat (0: BMP) into pBuffer (nbMax bytes); with no buffer, returns the size
 * needed. Returns the bytes written, or -1 for a format it cannot write or a buffer too small. */
int DIB_WriteToBuffer(void *hdib, int nFormat, unsigned char *pBuffer, int nbMax)
{
    int size, total, colours;
    BIH *h = (BIH *)hdib;
    if (hdib == NULL || nFormat != 0) return -1;
    size = dib_size(h);
    total = 14 + size;
    if (pBuffer == NULL) return total;
    if (nbMax < total) return -1;
    colours = h->biBitCount <= 8 ? (h->biClrUsed ? (int)h->biClrUsed : 1 << h->biBitCount) : 0;
    memset(pBuffer, 0, 14);
    pBuffer[0] = 'B'; pBuffer[1] = 'M';
    pBuffer[2] = total & 255; pBuffer[3] = total >> 8 & 255; pBuffer[4] = total >> 16 & 255; pBuffer[5] = total >> 24 & 255;
    total = 14 + h->biSize + colours * 4;   /* offset of the bits */
    pBuffer[10] = total & 255; pBuffer[11] = total >> 8 & 255; pBuffer[12] = total >> 16 & 255; pBuffer[13] = total >> 24 & 255;
    memcpy(pBuffer + 14, hdib, size);
    return 14 + size;
}

/* Histogram of one component (0: luminance, 1 red, 2 green, 3 blue) into 256 counters. */
void DIB_GetHistogram(void *hdib, int nComponent, int *histo)
{
    BIH *h = (BIH *)hdib;
    int colours, stride, x, y, height;
    unsigned char *pal, *bits;
    if (hdib == NULL || histo == NULL) return;
    memset(histo, 0, 256 * sizeof(int));
    colours = h->biBitCount <= 8 ? (h->biClrUsed ? (int)h->biClrUsed : 1 << h->biBitCount) : 0;
    pal = (unsigned char *)hdib + h->biSize; bits = pal + colours * 4;
    stride = ((h->biWidth * h->biBitCount + 31) / 32) * 4; height = h->biHeight < 0 ? -h->biHeight : h->biHeight;
    for (y = 0; y < height; y++)
        for (x = 0; x < h->biWidth; x++) {
            unsigned char *row = bits + (size_t)y * stride, *c;
            int v;
            if (h->biBitCount == 1) c = pal + ((row[x / 8] >> (7 - x % 8)) & 1) * 4;
            else if (h->biBitCount == 8) c = pal + row[x] * 4;
            else if (h->biBitCount == 24) c = row + x * 3;
            else if (h->biBitCount == 32) c = row + x * 4;
            else continue;
            v = nComponent == 1 ? c[2] : nComponent == 2 ? c[1] : nComponent == 3 ? c[0] : (c[2] * 77 + c[1] * 150 + c[0] * 29) >> 8;
            histo[v]++;
        }
}
