/*
 * Stand-in for the TOCR OCR engine version 2 (outside code: TOCRRDLL with its service TOCRRService.exe), the engine
 * that plug-in 009 reaches through DllImport("TOCRRDLL") in 009_ScanToPDF/src/ScanToPDF/Plugin/OCREngines/TOCR2.cs.
 * Only the entry points that class calls are exported. The recognition is handed to Debian's tesseract
 * (libtesseract, English data from tesseract-ocr-eng), which reads the TIFF (or other image) file through
 * leptonica.
 *
 * Built twice by gcc from this file:
 *  - libTOCRRDLL.so in the Plugins folder beside the plug-in (Mono serves DllImport("TOCRRDLL") from the folder
 *    of the assembly that calls it). Each job slot
 *    (TOCRInitialise) owns a tesseract instance; TOCRDoJob runs the recognition on a thread of its own while the
 *    caller polls TOCRGetJobStatusEx, then TOCRGetJobResults gives one result item per character (spaces between
 *    words, a carriage return at each line end) with its box in pixels.
 *  - TOCRRService.exe (with -DTOCR_SERVICE_MAIN) in the Plugins folder: the engine file by which the plug-in picks
 *    this engine; run by hand it prints the text this engine reads in each image file given as argument.
 * No licence or registration number is asked for or checked.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <pthread.h>
#include <tesseract/capi.h>
#include <leptonica/allheaders.h>

#define TOCR_OK 0
#define TOCRERR_ILLEGALJOBNO 1
#define TOCRERR_NOFREEJOBSLOTS 2
#define TOCRERR_BUSY 3
#define TOCRERR_NORESULTS 4
#define TOCRJOBSTATUS_ERROR -1
#define TOCRJOBSTATUS_BUSY 0
#define TOCRJOBSTATUS_DONE 1
#define TOCRJOBSTATUS_IDLE 2
#define MAXJOBS 16
#define MSGLEN 512

/* The caller's TOCRJOBINFO: only the fields read here. */
typedef struct {
    int StructId;
    int JobType;
    const char *InputFile;
    int PageNo;
} TOCRJOBINFO;

#pragma pack(push, 4)
typedef struct { int StructId, XPixelsPerInch, YPixelsPerInch, NumItems; float MeanConfidence; } TOCRRESULTSHEADER;
typedef struct { short StructId, OCRCha; float Confidence; short XPos, YPos, XDim, YDim; } TOCRRESULTSITEM;
#pragma pack(pop)

typedef struct {
    int used, status, errorMode;
    double progress;
    char file[4096];
    int page;
    char msg[MSGLEN];
    TessBaseAPI *api;
    pthread_t thread;
    int threadStarted;
    TOCRRESULTSHEADER hdr;
    TOCRRESULTSITEM *items;
} Job;

static Job jobs[MAXJOBS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int defaultErrorMode = 0;

static void add_item(Job *j, int *cap, int ch, float conf, int l, int t, int r, int b)
{
    TOCRRESULTSITEM *it;
    if (j->hdr.NumItems == *cap) {
        *cap = *cap ? *cap * 2 : 256;
        j->items = realloc(j->items, *cap * sizeof *j->items);
    }
    it = &j->items[j->hdr.NumItems++];
    it->StructId = 0; it->OCRCha = (short)ch; it->Confidence = conf / 100.0f;
    it->XPos = (short)l; it->YPos = (short)t; it->XDim = (short)(r - l); it->YDim = (short)(b - t);
}

/* Decodes one UTF-8 character; returns its length. Characters beyond 16 bits become '?'. */
static int utf8(const char *s, int *cp)
{
    const unsigned char *u = (const unsigned char *)s;
    if (u[0] < 0x80) { *cp = u[0]; return 1; }
    if ((u[0] & 0xE0) == 0xC0 && u[1]) { *cp = (u[0] & 0x1F) << 6 | (u[1] & 0x3F); return 2; }
    if ((u[0] & 0xF0) == 0xE0 && u[1] && u[2]) { *cp = (u[0] & 0x0F) << 12 | (u[1] & 0x3F) << 6 | (u[2] & 0x3F); return 3; }
    *cp = '?';
    return u[1] && u[2] && u[3] ? 4 : 1;
}

/* Runs tesseract on the job's file and fills its results. Returns 0 or sets the message. */
static int recognise(Job *j)
{
    PIX *pix = NULL;
    int cap = 0, n = 0, xres, yres;
    float total = 0;
    TessResultIterator *it;
    if (j->api == NULL) {
        j->api = TessBaseAPICreate();
        if (TessBaseAPIInit3(j->api, NULL, "eng") != 0) {
            TessBaseAPIDelete(j->api); j->api = NULL;
            snprintf(j->msg, MSGLEN, "The OCR engine (tesseract, English) could not start");
            return -1;
        }
    }
    pix = j->page > 0 ? pixReadTiff(j->file, j->page) : pixRead(j->file);
    if (pix == NULL) { snprintf(j->msg, MSGLEN, "Cannot read the image file %.400s", j->file); return -1; }
    xres = pixGetXRes(pix); yres = pixGetYRes(pix);
    if (xres <= 0) xres = 300;
    if (yres <= 0) yres = xres;
    if (pixGetXRes(pix) <= 0) pixSetResolution(pix, xres, yres);
    TessBaseAPISetImage2(j->api, pix);
    j->progress = 10;
    if (TessBaseAPIRecognize(j->api, NULL) != 0) {
        pixDestroy(&pix);
        snprintf(j->msg, MSGLEN, "Recognition failed on %.400s", j->file);
        return -1;
    }
    free(j->items); j->items = NULL;
    memset(&j->hdr, 0, sizeof j->hdr);
    j->hdr.XPixelsPerInch = xres; j->hdr.YPixelsPerInch = yres;
    it = TessBaseAPIGetIterator(j->api);
    if (it != NULL) {
        TessPageIterator *pit = TessResultIteratorGetPageIterator(it);
        do {
            int l, t, r, b;
            char *sym;
            if (TessPageIteratorIsAtBeginningOf(pit, RIL_WORD) && j->hdr.NumItems > 0
                && j->items[j->hdr.NumItems - 1].OCRCha != '\r')
                add_item(j, &cap, ' ', 100, 0, 0, 0, 0);
            sym = TessResultIteratorGetUTF8Text(it, RIL_SYMBOL);
            if (sym != NULL && TessPageIteratorBoundingBox(pit, RIL_SYMBOL, &l, &t, &r, &b)) {
                float conf = TessResultIteratorConfidence(it, RIL_SYMBOL);
                const char *p = sym;
                while (*p) {
                    int cp;
                    p += utf8(p, &cp);
                    add_item(j, &cap, cp, conf, l, t, r, b);
                    total += conf; n++;
                }
            }
            TessDeleteText(sym);
            if (TessPageIteratorIsAtFinalElement(pit, RIL_TEXTLINE, RIL_SYMBOL))
                add_item(j, &cap, '\r', 100, 0, 0, 0, 0);
        } while (TessPageIteratorNext(pit, RIL_SYMBOL));
        TessResultIteratorDelete(it);
    }
    j->hdr.MeanConfidence = n ? total / n / 100.0f : 0;
    TessBaseAPIClear(j->api);
    pixDestroy(&pix);
    return 0;
}

static void *run_job(void *arg)
{
    Job *j = arg;
    int ok = recognise(j);
    pthread_mutex_lock(&lock);
    j->progress = 100;
    j->status = ok == 0 ? TOCRJOBSTATUS_DONE : TOCRJOBSTATUS_ERROR;
    pthread_mutex_unlock(&lock);
    if (ok != 0 && j->errorMode == 1) fprintf(stderr, "TOCR: %s\n", j->msg);
    return NULL;
}

static Job *job(int no) { return no >= 0 && no < MAXJOBS && jobs[no].used ? &jobs[no] : NULL; }

static void wait_job(Job *j)
{
    if (j->threadStarted) { pthread_join(j->thread, NULL); j->threadStarted = 0; }
}

int TOCRInitialise(int *JobNo, uint64_t *RegNo)
{
    int i;
    (void)RegNo;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAXJOBS; i++)
        if (!jobs[i].used) {
            memset(&jobs[i], 0, sizeof jobs[i]);
            jobs[i].used = 1; jobs[i].status = TOCRJOBSTATUS_IDLE; jobs[i].errorMode = defaultErrorMode;
            *JobNo = i;
            pthread_mutex_unlock(&lock);
            return TOCR_OK;
        }
    pthread_mutex_unlock(&lock);
    *JobNo = -1;
    return TOCRERR_NOFREEJOBSLOTS;
}

static void shutdown_job(Job *j)
{
    wait_job(j);
    if (j->api) { TessBaseAPIEnd(j->api); TessBaseAPIDelete(j->api); }
    free(j->items);
    memset(j, 0, sizeof *j);
}

int TOCRShutdown(int JobNo)
{
    int i;
    if (JobNo == -1) {
        for (i = 0; i < MAXJOBS; i++) if (jobs[i].used) shutdown_job(&jobs[i]);
        return TOCR_OK;
    }
    if (job(JobNo) == NULL) return TOCRERR_ILLEGALJOBNO;
    shutdown_job(&jobs[JobNo]);
    return TOCR_OK;
}

int TOCRSetErrorMode(int JobNo, int ErrorMode)
{
    int i;
    if (JobNo == -1) {
        defaultErrorMode = ErrorMode;
        for (i = 0; i < MAXJOBS; i++) if (jobs[i].used) jobs[i].errorMode = ErrorMode;
        return TOCR_OK;
    }
    if (job(JobNo) == NULL) return TOCRERR_ILLEGALJOBNO;
    jobs[JobNo].errorMode = ErrorMode;
    return TOCR_OK;
}

int TOCRDoJob(int JobNo, const TOCRJOBINFO *JobInfo)
{
    Job *j = job(JobNo);
    if (j == NULL) return TOCRERR_ILLEGALJOBNO;
    if (j->status == TOCRJOBSTATUS_BUSY) return TOCRERR_BUSY;
    wait_job(j);
    snprintf(j->file, sizeof j->file, "%s", JobInfo->InputFile ? JobInfo->InputFile : "");
    j->page = JobInfo->PageNo;
    j->msg[0] = 0; j->progress = 0;
    j->status = TOCRJOBSTATUS_BUSY;
    if (pthread_create(&j->thread, NULL, run_job, j) != 0) {
        j->status = TOCRJOBSTATUS_ERROR;
        snprintf(j->msg, MSGLEN, "Cannot start the OCR job");
        return TOCR_OK;
    }
    j->threadStarted = 1;
    return TOCR_OK;
}

int TOCRGetJobStatusEx(int JobNo, int *JobStatus, double *Progress, int *AutoOrientation)
{
    Job *j = job(JobNo);
    if (j == NULL) return TOCRERR_ILLEGALJOBNO;
    pthread_mutex_lock(&lock);
    *JobStatus = j->status;
    *Progress = j->progress;
    *AutoOrientation = 0;   /* pages are read as they stand */
    pthread_mutex_unlock(&lock);
    return TOCR_OK;
}

int TOCRGetJobResults(int JobNo, int *ResultsInf, void *Results)
{
    Job *j = job(JobNo);
    int size;
    if (j == NULL) return TOCRERR_ILLEGALJOBNO;
    if (j->status != TOCRJOBSTATUS_DONE) return TOCRERR_NORESULTS;
    size = (int)(sizeof(TOCRRESULTSHEADER) + j->hdr.NumItems * sizeof(TOCRRESULTSITEM));
    if (Results == NULL) { *ResultsInf = size; return TOCR_OK; }
    if (*ResultsInf < size) return TOCRERR_NORESULTS;
    memcpy(Results, &j->hdr, sizeof j->hdr);
    if (j->hdr.NumItems) memcpy((char *)Results + sizeof j->hdr, j->items, j->hdr.NumItems * sizeof(TOCRRESULTSITEM));
    return TOCR_OK;
}

int TOCRGetJobStatusMsg(int JobNo, char *Msg)
{
    Job *j = job(JobNo);
    if (j == NULL) return TOCRERR_ILLEGALJOBNO;
    snprintf(Msg, MSGLEN, "%s", j->msg);
    return TOCR_OK;
}

#ifdef TOCR_SERVICE_MAIN
int main(int argc, char **argv)
{
    int a, i, no, status;
    uint64_t reg = 0;
    if (argc < 2) { fprintf(stderr, "usage: %s IMAGEFILE...\n", argv[0]); return 2; }
    if (TOCRInitialise(&no, &reg) != TOCR_OK) return 1;
    for (a = 1; a < argc; a++) {
        TOCRJOBINFO info = { 0, 0, argv[a], 0 };
        TOCRDoJob(no, &info);
        wait_job(&jobs[no]);
        status = jobs[no].status;
        if (status != TOCRJOBSTATUS_DONE) { fprintf(stderr, "%s: %s\n", argv[a], jobs[no].msg); continue; }
        for (i = 0; i < jobs[no].hdr.NumItems; i++) {
            int c = jobs[no].items[i].OCRCha & 0xFFFF;
            if (c == '\r') putchar('\n');
            else if (c < 0x80) putchar(c);
            else if (c < 0x800) { putchar(0xC0 | c >> 6); putchar(0x80 | (c & 0x3F)); }
            else { putchar(0xE0 | c >> 12); putchar(0x80 | (c >> 6 & 0x3F)); putchar(0x80 | (c & 0x3F)); }
        }
    }
    TOCRShutdown(-1);
    return 0;
}
#endif
