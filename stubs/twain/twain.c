/*
 * STAND-IN, not a real TWAIN driver: a TWAIN 2.x Data Source Manager with two scanner sources
 * ("Stand-in Flatbed", "Stand-in Duplex ADF"), written from the public TWAIN specification, plus
 * the few kernel32/user32 calls that the scan library (Gartavan.ImageKit.Scan) makes around it on Windows
 * (LoadLibrary/GetProcAddress/FreeLibrary, Global* memory, RtlMoveMemory, the message pump).
 * Mono reaches it through the dllmap in Gartavan.ImageKit.Scan.dll.config; LoadLibrary of a file
 * named TWAINDSM.DLL or TWAIN_32.DLL returns this library, whose DSM_Entry is the manager.
 *
 * The "paper" is the image files (.bmp, .pnm/.ppm/.pgm binary, 8-bit) in the folder named by the
 * environment variable TWAIN_STANDIN_PAGES, taken in name order. A file without a resolution counts
 * as 100 dpi. Each page is delivered cropped to the frame (image layout) and to its own edges,
 * resampled to the set resolution and converted to the set pixel type and bit depth (BW 1-bit at the
 * threshold, gray 8 or 16-bit, RGB 24 or 48-bit, palette 8-bit 3-3-2), after brightness and contrast;
 * a 16-bit sample is the 8-bit value times 257, little-endian. The flatbed starts at
 * the first file on every scan; the ADF feeds on from where it stopped until the folder is used up,
 * reports CAP_FEEDERLOADED while files remain, and with duplex delivers files in front/back pairs
 * (a blank white back after an odd last file). Transfers: native (DIB), memory (strips, top-down,
 * RGB order) and file (BMP). Memory handles are plain heap blocks (handle == pointer).
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

#pragma pack(push, 2)
typedef struct { int16_t Whole; uint16_t Frac; } TW_FIX32;
typedef struct { TW_FIX32 Left, Top, Right, Bottom; } TW_FRAME;
typedef struct { uint16_t MajorNum, MinorNum, Language, Country; char Info[34]; } TW_VERSION;
typedef struct {
    uint32_t Id; TW_VERSION Version; uint16_t ProtocolMajor, ProtocolMinor; uint32_t SupportedGroups;
    char Manufacturer[34], ProductFamily[34], ProductName[34];
} TW_IDENTITY;
typedef struct { uint16_t ShowUI, ModalUI; void *hParent; } TW_USERINTERFACE;
typedef struct { uint16_t ConditionCode, Data; } TW_STATUS;
typedef struct { uint16_t Cap, ConType; void *hContainer; } TW_CAPABILITY;
typedef struct { TW_FRAME Frame; uint32_t DocumentNumber, PageNumber, FrameNumber; } TW_IMAGELAYOUT;
typedef struct { void *pEvent; uint16_t TWMessage; } TW_EVENT;
typedef struct {
    TW_FIX32 XResolution, YResolution; int32_t ImageWidth, ImageLength; int16_t SamplesPerPixel;
    int16_t BitsPerSample[8]; int16_t BitsPerPixel; uint16_t Planar; int16_t PixelType; uint16_t Compression;
} TW_IMAGEINFO;
typedef struct { uint16_t Count; uint32_t EOJ; } TW_PENDINGXFERS;
typedef struct { char FileName[256]; uint16_t Format; int16_t VRefNum; } TW_SETUPFILEXFER;
typedef struct { uint32_t MinBufSize, MaxBufSize, Preferred; } TW_SETUPMEMXFER;
typedef struct { uint32_t Flags, Length; void *TheMem; } TW_MEMORY;
typedef struct {
    uint16_t Compression; uint32_t BytesPerRow, Columns, Rows, XOffset, YOffset, BytesWritten; TW_MEMORY Memory;
} TW_IMAGEMEMXFER;
typedef struct { uint8_t Index, Channel1, Channel2, Channel3; } TW_ELEMENT8;
typedef struct { uint16_t NumColors, PaletteType; TW_ELEMENT8 Colors[256]; } TW_PALETTE8;
typedef struct { uint32_t Size; void *DSM_Entry, *MemAllocate, *MemFree, *MemLock, *MemUnlock; } TW_ENTRYPOINT;
typedef struct { uint32_t InfoLength; void *hData; } TW_CUSTOMDSDATA;
#pragma pack(pop)

enum { RC_SUCCESS, RC_FAILURE, RC_CHECKSTATUS, RC_CANCEL, RC_DSEVENT, RC_NOTDSEVENT, RC_XFERDONE, RC_ENDOFLIST };
enum { CC_SUCCESS, CC_BUMMER, CC_LOWMEMORY, CC_NODS, CC_MAXCONNECTIONS, CC_OPERATIONERROR, CC_BADCAP,
       CC_BADPROTOCOL = 9, CC_BADVALUE, CC_SEQERROR, CC_BADDEST, CC_CAPUNSUPPORTED, CC_CAPBADOPERATION,
       CC_CAPSEQERROR, CC_DENIED, CC_FILEEXISTS, CC_FILENOTFOUND, CC_NOTEMPTY, CC_PAPERJAM,
       CC_PAPERDOUBLEFEED, CC_FILEWRITEERROR, CC_CHECKDEVICEONLINE, CC_NOMEDIA = 29 };
#define DG_CONTROL 1
#define DG_IMAGE 2
#define DF_DSM2 0x10000000u
#define DF_APP2 0x20000000u
#define DF_DS2 0x40000000u
enum { DAT_CAPABILITY = 1, DAT_EVENT, DAT_IDENTITY, DAT_PARENT, DAT_PENDINGXFERS, DAT_SETUPMEMXFER,
       DAT_SETUPFILEXFER, DAT_STATUS, DAT_USERINTERFACE, DAT_CUSTOMDSDATA = 0x0c, DAT_ENTRYPOINT = 0x0403,
       DAT_IMAGEINFO = 0x0101, DAT_IMAGELAYOUT, DAT_IMAGEMEMXFER, DAT_IMAGENATIVEXFER, DAT_IMAGEFILEXFER,
       DAT_PALETTE8 = 0x010a };
enum { MSG_NULL, MSG_GET, MSG_GETCURRENT, MSG_GETDEFAULT, MSG_GETFIRST, MSG_GETNEXT, MSG_SET, MSG_RESET,
       MSG_QUERYSUPPORT, MSG_XFERREADY = 0x0101, MSG_CLOSEDSREQ, MSG_CLOSEDSOK, MSG_OPENDSM = 0x0301,
       MSG_CLOSEDSM, MSG_OPENDS = 0x0401, MSG_CLOSEDS, MSG_USERSELECT, MSG_DISABLEDS = 0x0501, MSG_ENABLEDS,
       MSG_ENABLEDSUIONLY, MSG_PROCESSEVENT = 0x0601, MSG_ENDXFER = 0x0701,
       MSG_RESETALL = 0x0a01 };
enum { TY_INT8, TY_INT16, TY_INT32, TY_UINT8, TY_UINT16, TY_UINT32, TY_BOOL, TY_FIX32 };
enum { ON_ARRAY = 3, ON_ENUM, ON_ONE, ON_RANGE };
enum { PT_BW, PT_GRAY, PT_RGB, PT_PALETTE };
enum { SX_NATIVE, SX_FILE, SX_MEMORY };
#define TWFF_BMP 2
#define WM_QUIT 0x0012

/* capability ids */
#define CAP_XFERCOUNT 0x0001
#define ICAP_COMPRESSION 0x0100
#define ICAP_PIXELTYPE 0x0101
#define ICAP_UNITS 0x0102
#define ICAP_XFERMECH 0x0103
#define CAP_FEEDERENABLED 0x1002
#define CAP_FEEDERLOADED 0x1003
#define CAP_SUPPORTEDCAPS 0x1005
#define CAP_INDICATORS 0x100b
#define CAP_UICONTROLLABLE 0x100e
#define CAP_DEVICEONLINE 0x100f
#define CAP_DUPLEX 0x1012
#define CAP_DUPLEXENABLED 0x1013
#define CAP_ENABLEDSUIONLY 0x1014
#define CAP_CUSTOMDSDATA 0x1015
#define ICAP_BRIGHTNESS 0x1101
#define ICAP_CONTRAST 0x1103
#define ICAP_IMAGEFILEFORMAT 0x110c
#define ICAP_ORIENTATION 0x1110
#define ICAP_PHYSICALWIDTH 0x1111
#define ICAP_PHYSICALHEIGHT 0x1112
#define ICAP_XRESOLUTION 0x1118
#define ICAP_YRESOLUTION 0x1119
#define ICAP_PIXELFLAVOR 0x111f
#define ICAP_PLANARCHUNKY 0x1120
#define ICAP_SUPPORTEDSIZES 0x1122
#define ICAP_THRESHOLD 0x1123
#define ICAP_BITDEPTH 0x112b
#define ICAP_UNDEFINEDIMAGESIZE 0x112d
#define ICAP_MINIMUMHEIGHT 0x1130
#define ICAP_MINIMUMWIDTH 0x1131

/* ---- kernel32: memory and library loading ---- */

EXPORT void *GlobalAlloc(uint32_t flags, uint32_t bytes) { (void)flags; return calloc(1, bytes ? bytes : 1); }
EXPORT void *GlobalLock(void *h) { return h; }
EXPORT int32_t GlobalUnlock(void *h) { (void)h; return 0; }
EXPORT void *GlobalFree(void *h) { free(h); return NULL; }
EXPORT void RtlMoveMemory(void *dst, const void *src, uint32_t len) { memmove(dst, src, len); }
EXPORT uint32_t DSM_Entry(TW_IDENTITY *, TW_IDENTITY *, uint32_t, uint16_t, uint16_t, void *);

/* Handles given out by LoadLibrary, one entry per load; anything else is not a module handle. */
static void *loaded[256];

static int find_loaded(void *lib)
{
    for (int i = 0; lib && i < 256; i++) if (loaded[i] == lib) return i;
    return -1;
}

EXPORT void *LoadLibrary(const char *path)
{
    const char *base = path, *p;
    Dl_info info;
    void *lib;
    int i;
    if (!path) return NULL;
    for (p = path; *p; p++) if (*p == '/' || *p == '\\') base = p + 1;
    /* The Windows DSM file names stand for this library. */
    if (!strcasecmp(base, "TWAINDSM.DLL") || !strcasecmp(base, "TWAIN_32.DLL"))
        lib = dladdr((void *)DSM_Entry, &info) ? dlopen(info.dli_fname, RTLD_NOW) : NULL;
    else lib = dlopen(path, RTLD_NOW);
    for (i = 0; lib && i < 256 && loaded[i]; i++) ;
    if (lib && i < 256) loaded[i] = lib;
    return lib;
}
EXPORT void *LoadLibraryA(const char *path) { return LoadLibrary(path); }
EXPORT void *GetProcAddress(void *lib, const char *name) { return find_loaded(lib) >= 0 && name ? dlsym(lib, name) : NULL; }
EXPORT int32_t FreeLibrary(void *lib)
{
    int i = find_loaded(lib);
    if (i < 0) return 0;
    loaded[i] = NULL;
    return dlclose(lib) == 0;
}

/* ---- sources, applications ---- */

typedef struct { uint16_t id, type, kind, flags; int n; double v[48]; double def, cur; } cap_t;
#define F_RO 1     /* read only */
#define F_RES 2    /* resolution: stored in dpi, shown per unit */
#define F_LEN 4    /* length: stored in inches, shown in units */
#define F_LIVE 8   /* value computed when asked */

typedef struct { int file, front; } slot_t;   /* file index, or -1 for a blank back of `front` */
typedef struct { int w, h; double dpix, dpiy; uint8_t *rgb; } page_t;
typedef struct { int w, h, bpp, type, stride; double resx, resy; uint8_t *bits; } out_t;

typedef struct {
    int state;              /* 0 closed, 4 open, 5 enabled, 6 transfer ready, 7 transferring */
    uint16_t cc, msg;       /* condition code, event waiting for the application */
    cap_t caps[40]; int ncaps;
    double frame[4];        /* inches */
    char **files; int nfiles, cursor;
    slot_t *slots; int nslots, done;
    out_t out; int have_out, memrow;
    TW_SETUPFILEXFER file;
} ds_t;

typedef struct { int used; uint32_t id, groups; uint16_t cc; int iter; ds_t ds[2]; } app_t;

static const struct { const char *name; int adf; double w, h; } SRC[2] = {
    { "Stand-in Flatbed", 0, 8.5, 11.7 }, { "Stand-in Duplex ADF", 1, 8.5, 14.0 } };
#define NAPPS 64
static app_t apps[NAPPS];
static uint32_t next_id = 1;
static uint16_t orphan_cc;

static void src_identity(int k, TW_IDENTITY *id)
{
    memset(id, 0, sizeof *id);
    id->Id = 1000 + k;
    id->Version.MajorNum = 1; id->Version.Language = 13; id->Version.Country = 1;
    strcpy(id->Version.Info, "1.0");
    id->ProtocolMajor = 2; id->ProtocolMinor = 4;
    id->SupportedGroups = DG_CONTROL | DG_IMAGE | DF_DS2;
    strcpy(id->Manufacturer, "Stand-in");
    strcpy(id->ProductFamily, "Stand-in TWAIN");
    strcpy(id->ProductName, SRC[k].name);
}

static cap_t *cap_find(ds_t *ds, uint16_t id)
{
    for (int i = 0; i < ds->ncaps; i++) if (ds->caps[i].id == id) return &ds->caps[i];
    return NULL;
}

static cap_t *cap_add(ds_t *ds, uint16_t id, uint16_t type, uint16_t kind, uint16_t flags, double def, int n, const double *v)
{
    cap_t *c = &ds->caps[ds->ncaps++];
    memset(c, 0, sizeof *c);
    c->id = id; c->type = type; c->kind = kind; c->flags = flags; c->def = c->cur = def; c->n = n;
    if (n) memcpy(c->v, v, n * sizeof *v);
    return c;
}
#define ENUMV(...) (int)(sizeof((double[]){__VA_ARGS__}) / sizeof(double)), (double[]){__VA_ARGS__}

/* Paper sizes (TWSS codes) in millimetres; 0 (none) is the whole bed. */
static const struct { int code; double w, h; } SIZES[] = {
    { 1, 210, 297 }, { 2, 182, 257 }, { 3, 215.9, 279.4 }, { 4, 215.9, 355.6 }, { 5, 148, 210 },
    { 7, 125, 176 }, { 10, 184.15, 266.7 }, { 13, 105, 148 }, { 29, 176, 250 }, { 39, 128, 182 },
    { 53, 90, 55 } };

static void bitdepths(ds_t *ds)
{
    cap_t *c = cap_find(ds, ICAP_BITDEPTH);
    int pt = (int)cap_find(ds, ICAP_PIXELTYPE)->cur;
    c->n = pt == PT_GRAY || pt == PT_RGB ? 2 : 1;
    c->v[0] = c->def = c->cur = pt == PT_BW ? 1 : pt == PT_RGB ? 24 : 8;
    c->v[1] = c->v[0] * 2;   /* gray 16, RGB 48 */
}

static void ds_defaults(ds_t *ds, int k)
{
    double sizes[16]; int ns = 1, i;
    ds->ncaps = 0;
    sizes[0] = 0;
    for (i = 0; i < (int)(sizeof SIZES / sizeof *SIZES); i++)
        if (SIZES[i].w / 25.4 <= SRC[k].w + 1e-9 && SIZES[i].h / 25.4 <= SRC[k].h + 1e-9) sizes[ns++] = SIZES[i].code;
    cap_add(ds, CAP_XFERCOUNT, TY_INT16, ON_ONE, 0, -1, 0, NULL);
    cap_add(ds, ICAP_COMPRESSION, TY_UINT16, ON_ENUM, 0, 0, ENUMV(0));
    cap_add(ds, ICAP_PIXELTYPE, TY_UINT16, ON_ENUM, 0, PT_RGB, ENUMV(PT_BW, PT_GRAY, PT_RGB, PT_PALETTE));
    cap_add(ds, ICAP_UNITS, TY_UINT16, ON_ENUM, 0, 0, ENUMV(0, 1, 2, 3, 4, 5, 6));
    cap_add(ds, ICAP_XFERMECH, TY_UINT16, ON_ENUM, 0, SX_NATIVE, ENUMV(SX_NATIVE, SX_FILE, SX_MEMORY));
    cap_add(ds, CAP_SUPPORTEDCAPS, TY_UINT16, ON_ARRAY, F_RO | F_LIVE, 0, 0, NULL);
    cap_add(ds, CAP_INDICATORS, TY_BOOL, ON_ENUM, 0, 1, ENUMV(0, 1));
    cap_add(ds, CAP_UICONTROLLABLE, TY_BOOL, ON_ONE, F_RO, 1, 0, NULL);
    cap_add(ds, CAP_DEVICEONLINE, TY_BOOL, ON_ONE, F_RO | F_LIVE, 1, 0, NULL);
    cap_add(ds, CAP_ENABLEDSUIONLY, TY_BOOL, ON_ONE, F_RO, 1, 0, NULL);
    cap_add(ds, CAP_CUSTOMDSDATA, TY_BOOL, ON_ONE, F_RO, 1, 0, NULL);
    cap_add(ds, ICAP_BRIGHTNESS, TY_FIX32, ON_RANGE, 0, 0, ENUMV(-1000, 1000, 1));
    cap_add(ds, ICAP_CONTRAST, TY_FIX32, ON_RANGE, 0, 0, ENUMV(-1000, 1000, 1));
    cap_add(ds, ICAP_THRESHOLD, TY_FIX32, ON_RANGE, 0, 128, ENUMV(0, 255, 1));
    cap_add(ds, ICAP_IMAGEFILEFORMAT, TY_UINT16, ON_ENUM, 0, TWFF_BMP, ENUMV(TWFF_BMP));
    cap_add(ds, ICAP_ORIENTATION, TY_UINT16, ON_ENUM, 0, 0, ENUMV(0));
    cap_add(ds, ICAP_PIXELFLAVOR, TY_UINT16, ON_ENUM, 0, 0, ENUMV(0));
    cap_add(ds, ICAP_PLANARCHUNKY, TY_UINT16, ON_ENUM, 0, 0, ENUMV(0));
    cap_add(ds, ICAP_PHYSICALWIDTH, TY_FIX32, ON_ONE, F_RO | F_LEN, SRC[k].w, 0, NULL);
    cap_add(ds, ICAP_PHYSICALHEIGHT, TY_FIX32, ON_ONE, F_RO | F_LEN, SRC[k].h, 0, NULL);
    cap_add(ds, ICAP_MINIMUMWIDTH, TY_FIX32, ON_ONE, F_RO | F_LEN, 1, 0, NULL);
    cap_add(ds, ICAP_MINIMUMHEIGHT, TY_FIX32, ON_ONE, F_RO | F_LEN, 1, 0, NULL);
    cap_add(ds, ICAP_XRESOLUTION, TY_FIX32, ON_ENUM, F_RES, 100, ENUMV(75, 100, 150, 200, 300, 400, 600));
    cap_add(ds, ICAP_YRESOLUTION, TY_FIX32, ON_ENUM, F_RES, 100, ENUMV(75, 100, 150, 200, 300, 400, 600));
    cap_add(ds, ICAP_BITDEPTH, TY_UINT16, ON_ENUM, 0, 24, 0, NULL);
    cap_add(ds, ICAP_SUPPORTEDSIZES, TY_UINT16, ON_ENUM, 0, 0, ns, sizes);
    cap_add(ds, ICAP_UNDEFINEDIMAGESIZE, TY_BOOL, ON_ENUM, 0, 0, ENUMV(0, 1));
    if (SRC[k].adf) {
        cap_add(ds, CAP_FEEDERENABLED, TY_BOOL, ON_ENUM, 0, 1, ENUMV(0, 1));
        cap_add(ds, CAP_FEEDERLOADED, TY_BOOL, ON_ONE, F_RO | F_LIVE, 0, 0, NULL);
        cap_add(ds, CAP_DUPLEX, TY_UINT16, ON_ONE, F_RO, 1, 0, NULL);
        cap_add(ds, CAP_DUPLEXENABLED, TY_BOOL, ON_ENUM, 0, 0, ENUMV(0, 1));
    }
    bitdepths(ds);
    ds->frame[0] = ds->frame[1] = 0; ds->frame[2] = SRC[k].w; ds->frame[3] = SRC[k].h;
    memset(&ds->file, 0, sizeof ds->file);
    strcpy(ds->file.FileName, "TWAIN.TMP");
    ds->file.Format = TWFF_BMP;
}

static double capv(ds_t *ds, uint16_t id) { return cap_find(ds, id)->cur; }

/* Units per inch for the current ICAP_UNITS (pixels count at the resolution of that axis). */
static double per_inch(ds_t *ds, int yaxis)
{
    static const double f[] = { 1, 2.54, 6, 72, 1440, 0, 25.4 };
    int u = (int)capv(ds, ICAP_UNITS);
    return u == 5 ? capv(ds, yaxis ? ICAP_YRESOLUTION : ICAP_XRESOLUTION) : f[u];
}
static double shown(ds_t *ds, cap_t *c, double v)
{
    int y = c->id == ICAP_YRESOLUTION || c->id == ICAP_PHYSICALHEIGHT || c->id == ICAP_MINIMUMHEIGHT;
    if (c->flags & F_LEN) return v * per_inch(ds, y);
    if ((c->flags & F_RES) && (int)capv(ds, ICAP_UNITS) != 5) return v / per_inch(ds, y);
    return v;
}
static double stored(ds_t *ds, cap_t *c, double v)
{
    int y = c->id == ICAP_YRESOLUTION;
    if ((c->flags & F_RES) && (int)capv(ds, ICAP_UNITS) != 5) return v * per_inch(ds, y);
    return v;
}

/* ---- the paper: files of the folder ---- */

static int by_name(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

static void free_files(ds_t *ds)
{
    for (int i = 0; i < ds->nfiles; i++) free(ds->files[i]);
    free(ds->files); ds->files = NULL; ds->nfiles = 0;
}

/* Lists the page files; returns -1 when the folder cannot be read. */
static int list_files(ds_t *ds)
{
    const char *dir = getenv("TWAIN_STANDIN_PAGES");
    DIR *d = dir ? opendir(dir) : NULL;
    struct dirent *e;
    int cap = 0;
    free_files(ds);
    if (!d) return -1;
    while ((e = readdir(d))) {
        const char *x = strrchr(e->d_name, '.');
        if (!x || (strcasecmp(x, ".bmp") && strcasecmp(x, ".pnm") && strcasecmp(x, ".ppm") && strcasecmp(x, ".pgm")))
            continue;
        if (ds->nfiles == cap) ds->files = realloc(ds->files, (cap = cap * 2 + 8) * sizeof(char *));
        ds->files[ds->nfiles] = malloc(strlen(dir) + strlen(e->d_name) + 2);
        sprintf(ds->files[ds->nfiles++], "%s/%s", dir, e->d_name);
    }
    closedir(d);
    qsort(ds->files, ds->nfiles, sizeof(char *), by_name);
    return ds->nfiles;
}

static uint32_t le32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

static int pnm_num(FILE *f)
{
    int c, v = 0;
    while ((c = fgetc(f)) != EOF && (c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '#'))
        if (c == '#') while ((c = fgetc(f)) != EOF && c != '\n') ;
    if (c < '0' || c > '9') return -1;
    for (; c >= '0' && c <= '9'; c = fgetc(f)) v = v * 10 + c - '0';
    return v;
}

/* Decodes an uncompressed BMP (1/4/8/24/32 bit) or a binary PGM/PPM to 8-bit RGB. */
static int load_page(const char *path, page_t *pg)
{
    FILE *f = fopen(path, "rb");
    uint8_t h[54], pal[1024], *row = NULL;
    int ok = 0;
    memset(pg, 0, sizeof *pg);
    pg->dpix = pg->dpiy = 100;
    if (!f) return 0;
    if (fread(h, 1, 2, f) == 2 && h[0] == 'P' && (h[1] == '5' || h[1] == '6')) {
        int ch = h[1] == '6' ? 3 : 1, w = pnm_num(f), ht = pnm_num(f), max = pnm_num(f);
        if (w > 0 && ht > 0 && max > 0 && max < 256) {
            pg->w = w; pg->h = ht; pg->rgb = malloc((size_t)w * ht * 3);
            row = malloc((size_t)w * ch);
            ok = 1;
            for (int y = 0; y < ht && ok; y++) {
                ok = fread(row, ch, w, f) == (size_t)w;
                for (int x = 0; x < w; x++)
                    for (int c = 0; c < 3; c++) pg->rgb[((size_t)y * w + x) * 3 + c] = row[x * ch + (ch == 3 ? c : 0)] * 255 / max;
            }
        }
    } else if (h[0] == 'B' && h[1] == 'M' && fread(h + 2, 1, 52, f) == 52) {
        uint32_t off = le32(h + 10), hs = le32(h + 14), comp = le32(h + 30), ncol = le32(h + 46);
        int32_t w = (int32_t)le32(h + 18), ht = (int32_t)le32(h + 22);
        int bpp = h[28] | h[29] << 8, down = ht < 0, stride;
        if (down) ht = -ht;
        if (le32(h + 38)) pg->dpix = round(le32(h + 38) * 0.0254);
        if (le32(h + 42)) pg->dpiy = round(le32(h + 42) * 0.0254);
        if (bpp <= 8 && !ncol) ncol = 1u << bpp;
        if (w > 0 && ht > 0 && hs >= 40 && (comp == 0 || (comp == 3 && bpp == 32)) && ncol <= 256 &&
            (bpp == 1 || bpp == 4 || bpp == 8 || bpp == 24 || bpp == 32) &&
            (bpp > 8 || (fseek(f, 14 + hs, SEEK_SET) == 0 && fread(pal, 4, ncol, f) == ncol)) &&
            fseek(f, off, SEEK_SET) == 0) {
            stride = ((w * bpp + 31) / 32) * 4;
            pg->w = w; pg->h = ht; pg->rgb = malloc((size_t)w * ht * 3);
            row = malloc(stride);
            ok = 1;
            for (int r = 0; r < ht && ok; r++) {
                uint8_t *d = pg->rgb + (size_t)(down ? r : ht - 1 - r) * w * 3;
                ok = fread(row, 1, stride, f) == (size_t)stride;
                for (int x = 0; x < w; x++, d += 3) {
                    const uint8_t *s;
                    if (bpp > 8) s = row + x * (bpp / 8);
                    else {
                        int i = bpp == 8 ? row[x] : bpp == 4 ? (row[x / 2] >> (x & 1 ? 0 : 4)) & 15 : (row[x / 8] >> (7 - x % 8)) & 1;
                        s = pal + 4 * (i < (int)ncol ? i : 0);
                    }
                    d[0] = s[2]; d[1] = s[1]; d[2] = s[0];
                }
            }
        }
    }
    free(row);
    fclose(f);
    if (!ok) { free(pg->rgb); pg->rgb = NULL; }
    return ok;
}

/* ---- scanning a page ---- */

static void free_out(ds_t *ds) { free(ds->out.bits); memset(&ds->out, 0, sizeof ds->out); ds->have_out = 0; }

/* Renders the current slot into ds->out (top-down rows, RGB order, rows byte-aligned). */
static int render(ds_t *ds)
{
    slot_t s;
    page_t pg;
    out_t *o = &ds->out;
    double fx0, fy0, fx1, fy1, pw, ph, b, k, th;
    int pt;
    if (ds->have_out) return 1;
    s = ds->slots[ds->done];
    if (!load_page(ds->files[s.file >= 0 ? s.file : s.front], &pg)) return 0;
    if (s.file < 0) memset(pg.rgb, 255, (size_t)pg.w * pg.h * 3);
    pw = pg.w / pg.dpix; ph = pg.h / pg.dpiy;
    fx0 = ds->frame[0]; fy0 = ds->frame[1];
    fx1 = fmin(ds->frame[2], pw); fy1 = fmin(ds->frame[3], ph);
    o->resx = capv(ds, ICAP_XRESOLUTION); o->resy = capv(ds, ICAP_YRESOLUTION);
    o->w = (int)fmax(1, round((fx1 - fx0) * o->resx));
    o->h = (int)fmax(1, round((fy1 - fy0) * o->resy));
    o->type = pt = (int)capv(ds, ICAP_PIXELTYPE);
    o->bpp = (int)capv(ds, ICAP_BITDEPTH);
    o->stride = (o->w * o->bpp + 7) / 8;
    o->bits = calloc((size_t)o->stride * o->h, 1);
    b = capv(ds, ICAP_BRIGHTNESS) * 255 / 2000;
    k = (1000 + capv(ds, ICAP_CONTRAST)) / 1000;
    th = capv(ds, ICAP_THRESHOLD);
    for (int y = 0; y < o->h; y++) {
        int sy = (int)fmin(pg.h - 1, fmax(0, floor((fy0 + (y + 0.5) / o->resy) * pg.dpiy)));
        uint8_t *d = o->bits + (size_t)y * o->stride;
        for (int x = 0; x < o->w; x++) {
            int sx = (int)fmin(pg.w - 1, fmax(0, floor((fx0 + (x + 0.5) / o->resx) * pg.dpix)));
            const uint8_t *p = pg.rgb + ((size_t)sy * pg.w + sx) * 3;
            int c[3], gray;
            for (int i = 0; i < 3; i++) c[i] = (int)fmin(255, fmax(0, round((p[i] - 128) * k + 128 + b)));
            gray = (c[0] * 299 + c[1] * 587 + c[2] * 114 + 500) / 1000;
            if (pt == PT_RGB || pt == PT_GRAY) {
                int ns = pt == PT_RGB ? 3 : 1, wide = o->bpp == 16 || o->bpp == 48;
                for (int i = 0; i < ns; i++) {
                    int v = pt == PT_RGB ? c[i] : gray, at = x * ns + i;
                    if (wide) { d[2 * at] = (v * 257) & 0xff; d[2 * at + 1] = (v * 257) >> 8; }
                    else d[at] = v;
                }
            }
            else if (pt == PT_PALETTE) d[x] = (c[0] >> 5) << 5 | (c[1] >> 5) << 2 | c[2] >> 6;
            else if (gray >= th) d[x / 8] |= 0x80 >> (x % 8);
        }
    }
    free(pg.rgb);
    ds->have_out = 1;
    return 1;
}

static void palette(ds_t *ds, TW_PALETTE8 *p)
{
    int pt = (int)capv(ds, ICAP_PIXELTYPE);
    memset(p, 0, sizeof *p);
    p->NumColors = pt == PT_BW ? 2 : 256;
    p->PaletteType = pt == PT_PALETTE ? 0 : 1;   /* TWPA_RGB, TWPA_GRAY */
    for (int i = 0; i < p->NumColors; i++) {
        TW_ELEMENT8 *e = &p->Colors[i];
        e->Index = i;
        if (pt == PT_PALETTE) { e->Channel1 = ((i >> 5) & 7) * 255 / 7; e->Channel2 = ((i >> 2) & 7) * 255 / 7; e->Channel3 = (i & 3) * 85; }
        else e->Channel1 = e->Channel2 = e->Channel3 = pt == PT_BW ? i * 255 : i;
    }
}

/* Builds the packed DIB (header, palette, bottom-up BGR rows padded to 4 bytes) of ds->out. */
static uint8_t *make_dib(ds_t *ds, uint32_t *size)
{
    out_t *o = &ds->out;
    TW_PALETTE8 p;
    int ncol = o->bpp <= 8 ? 1 << o->bpp : 0, stride = ((o->w * o->bpp + 31) / 32) * 4;
    uint32_t hsz = 40 + 4 * ncol, ppmx = (uint32_t)round(o->resx / 0.0254), ppmy = (uint32_t)round(o->resy / 0.0254);
    uint8_t *m;
    *size = hsz + (uint32_t)stride * o->h;
    m = GlobalAlloc(0x42, *size);
    if (!m) return NULL;
    uint32_t hd[10] = { 40, (uint32_t)o->w, (uint32_t)o->h, 1u | (uint32_t)o->bpp << 16, 0, (uint32_t)stride * o->h, ppmx, ppmy, ncol, 0 };
    memcpy(m, hd, 40);
    palette(ds, &p);
    for (int i = 0; i < ncol && i < p.NumColors; i++) {
        m[40 + 4 * i] = p.Colors[i].Channel3; m[41 + 4 * i] = p.Colors[i].Channel2; m[42 + 4 * i] = p.Colors[i].Channel1;
    }
    for (int y = 0; y < o->h; y++) {
        uint8_t *d = m + hsz + (size_t)(o->h - 1 - y) * stride, *s = o->bits + (size_t)y * o->stride;
        memcpy(d, s, o->stride);
        if (o->type == PT_RGB)   /* RGB to BGR, by sample of 1 or 2 bytes */
            for (int x = 0, b = o->bpp / 24; x < o->w; x++) { memcpy(d + 3 * b * x, s + 3 * b * x + 2 * b, b); memcpy(d + 3 * b * x + 2 * b, s + 3 * b * x, b); }
    }
    return m;
}

/* ---- capabilities ---- */

static int item_size(int t) { return t == TY_INT8 || t == TY_UINT8 ? 1 : t == TY_INT16 || t == TY_UINT16 || t == TY_BOOL ? 2 : 4; }

static void put_item(uint8_t *p, int t, double v)
{
    int32_t i = (int32_t)lround(v);
    if (t == TY_FIX32) { int32_t f = (int32_t)lround(v * 65536); i = (int32_t)(((uint32_t)f >> 16) | ((uint32_t)f << 16)); }
    memcpy(p, &i, item_size(t));
}

static double get_item(const uint8_t *p, int t)
{
    int8_t i8; int16_t i16; uint16_t u16; int32_t i32; uint32_t u32;
    switch (t) {
    case TY_INT8: memcpy(&i8, p, 1); return i8;
    case TY_UINT8: return *p;
    case TY_INT16: memcpy(&i16, p, 2); return i16;
    case TY_UINT16: case TY_BOOL: memcpy(&u16, p, 2); return u16;
    case TY_INT32: memcpy(&i32, p, 4); return i32;
    case TY_UINT32: memcpy(&u32, p, 4); return u32;
    case TY_FIX32: memcpy(&i16, p, 2); memcpy(&u16, p + 2, 2); return i16 + u16 / 65536.0;
    }
    return NAN;
}

static void refresh(ds_t *ds, cap_t *c)
{
    if (c->id == CAP_SUPPORTEDCAPS) {
        c->n = ds->ncaps;
        for (int i = 0; i < ds->ncaps; i++) c->v[i] = ds->caps[i].id;
    } else if (c->id == CAP_DEVICEONLINE || c->id == CAP_FEEDERLOADED) {
        int n = list_files(ds);
        c->cur = c->id == CAP_DEVICEONLINE ? n >= 0 : ds->cursor < n;
    }
}

/* Builds the container answering a GET-family message. */
static void *cap_container(ds_t *ds, cap_t *c, int msg, uint16_t *contype)
{
    int sz = item_size(c->type), n = c->kind == ON_ARRAY ? c->n : c->kind == ON_ENUM ? c->n : 1;
    uint8_t *m = GlobalAlloc(0x42, 22 + n * sz);
    double cur = shown(ds, c, c->cur), def = shown(ds, c, c->def);
    uint32_t u;
    int kind = msg == MSG_GET ? c->kind : c->kind == ON_ARRAY ? ON_ARRAY : ON_ONE;
    memcpy(m, &c->type, 2);
    *contype = kind;
    if (kind == ON_ONE) put_item(m + 2, c->type, msg == MSG_GETDEFAULT ? def : cur);
    else if (kind == ON_RANGE) {
        double r[5] = { shown(ds, c, c->v[0]), shown(ds, c, c->v[1]), c->v[2], def, cur };
        for (int i = 0; i < 5; i++) put_item(m + 2 + 4 * i, c->type, r[i]);
    } else {
        int hdr = kind == ON_ARRAY ? 6 : 14, ci = 0, di = 0;
        u = n; memcpy(m + 2, &u, 4);
        for (int i = 0; i < n; i++) {
            put_item(m + hdr + i * sz, c->type, shown(ds, c, c->v[i]));
            if (c->v[i] == c->cur) ci = i;
            if (c->v[i] == c->def) di = i;
        }
        if (kind == ON_ENUM) { u = ci; memcpy(m + 6, &u, 4); u = di; memcpy(m + 10, &u, 4); }
    }
    return m;
}

/* Checks a value against the capability and stores it; returns a TWRC, sets *cc on failure. */
static int cap_store(ds_t *ds, int k, cap_t *c, double v, uint16_t *cc)
{
    int rc = RC_SUCCESS;
    if (c->flags & F_RO) { *cc = CC_CAPBADOPERATION; return RC_FAILURE; }
    v = stored(ds, c, v);
    if (c->kind == ON_ENUM) {
        int i;
        for (i = 0; i < c->n && fabs(c->v[i] - v) > 0.01; i++) ;
        if (i == c->n) { *cc = CC_BADVALUE; return RC_FAILURE; }
        v = c->v[i];
    } else if (c->kind == ON_RANGE) {
        double s = c->v[0] + round((v - c->v[0]) / c->v[2]) * c->v[2];
        if (v < c->v[0] - 0.01 || v > c->v[1] + 0.01) { *cc = CC_BADVALUE; return RC_FAILURE; }
        if (fabs(s - v) > 0.01) rc = RC_CHECKSTATUS;
        v = fmin(c->v[1], fmax(c->v[0], s));
    } else if (c->id == CAP_XFERCOUNT && (v == 0 || v < -1)) { *cc = CC_BADVALUE; return RC_FAILURE; }
    c->cur = v;
    if (c->id == ICAP_PIXELTYPE) bitdepths(ds);
    if (c->id == ICAP_SUPPORTEDSIZES) {
        int i;
        ds->frame[0] = ds->frame[1] = 0;
        ds->frame[2] = SRC[k].w; ds->frame[3] = SRC[k].h;
        for (i = 0; i < (int)(sizeof SIZES / sizeof *SIZES); i++)
            if (SIZES[i].code == (int)v) { ds->frame[2] = SIZES[i].w / 25.4; ds->frame[3] = SIZES[i].h / 25.4; }
    }
    return rc;
}

static int capability(ds_t *ds, int k, int msg, TW_CAPABILITY *cap)
{
    cap_t *c = cap_find(ds, cap->Cap);
    uint8_t *m;
    int rc = RC_SUCCESS;
    if (msg == MSG_RESETALL) {
        if (ds->state != 4) { ds->cc = CC_SEQERROR; return RC_FAILURE; }
        ds_defaults(ds, k);
        return RC_SUCCESS;
    }
    if (!c) { ds->cc = CC_CAPUNSUPPORTED; return RC_FAILURE; }
    if (c->flags & F_LIVE) refresh(ds, c);
    switch (msg) {
    case MSG_QUERYSUPPORT: {
        uint32_t q = 1 | 4 | 8 | ((c->flags & F_RO) ? 0 : 2 | 16);
        m = GlobalAlloc(0x42, 6);
        uint16_t t = TY_INT32; memcpy(m, &t, 2); memcpy(m + 2, &q, 4);
        cap->ConType = ON_ONE; cap->hContainer = m;
        return RC_SUCCESS;
    }
    case MSG_GET: case MSG_GETCURRENT: case MSG_GETDEFAULT:
        cap->hContainer = cap_container(ds, c, msg, &cap->ConType);
        return RC_SUCCESS;
    case MSG_SET: case MSG_RESET:
        if (ds->state != 4) { ds->cc = CC_SEQERROR; return RC_FAILURE; }
        if (msg == MSG_RESET) {
            if (c->flags & F_RO) { ds->cc = CC_CAPBADOPERATION; return RC_FAILURE; }
            c->cur = c->def;
            if (c->id == ICAP_PIXELTYPE) bitdepths(ds);
            cap->hContainer = cap_container(ds, c, MSG_GET, &cap->ConType);
            return RC_SUCCESS;
        }
        m = cap->hContainer;
        if (!m) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
        {
            uint16_t t; uint32_t n, ci;
            memcpy(&t, m, 2);
            if (t > TY_FIX32) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
            if (cap->ConType == ON_ONE) rc = cap_store(ds, k, c, get_item(m + 2, t), &ds->cc);
            else if (cap->ConType == ON_ENUM) {
                memcpy(&n, m + 2, 4); memcpy(&ci, m + 6, 4);
                if (ci >= n) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
                rc = cap_store(ds, k, c, get_item(m + 14 + ci * item_size(t), t), &ds->cc);
            } else if (cap->ConType == ON_RANGE) {
                rc = cap_store(ds, k, c, get_item(m + 18, t), &ds->cc);   /* its current value */
            } else { ds->cc = CC_BADVALUE; return RC_FAILURE; }
        }
        return rc;
    }
    ds->cc = CC_CAPBADOPERATION;
    return RC_FAILURE;
}

/* ---- the source's triplets ---- */

static void to_fix(TW_FIX32 *f, double v) { int32_t x = (int32_t)lround(v * 65536); f->Whole = (int16_t)(x >> 16); f->Frac = (uint16_t)x; }
static double from_fix(const TW_FIX32 *f) { return f->Whole + f->Frac / 65536.0; }

static void end_batch(ds_t *ds)
{
    free_out(ds);
    free(ds->slots); ds->slots = NULL; ds->nslots = ds->done = 0;
    ds->state = 5;
    ds->msg = MSG_CLOSEDSREQ;
}

static int enable(ds_t *ds, int k, int uionly)
{
    int n = list_files(ds), feeder, duplex, want;
    if (ds->state != 4) { ds->cc = CC_SEQERROR; return RC_FAILURE; }
    if (uionly) { ds->state = 5; ds->msg = MSG_CLOSEDSOK; return RC_SUCCESS; }
    if (n < 0) { ds->cc = CC_CHECKDEVICEONLINE; return RC_FAILURE; }
    feeder = SRC[k].adf && capv(ds, CAP_FEEDERENABLED);
    duplex = feeder && capv(ds, CAP_DUPLEXENABLED);
    want = (int)capv(ds, CAP_XFERCOUNT);
    if (!feeder) ds->cursor = 0;
    ds->slots = malloc(sizeof(slot_t) * (2 * n + 2));
    ds->nslots = ds->done = 0;
    for (int i = ds->cursor; i < n && (want < 0 || ds->nslots < want); i += duplex ? 2 : 1) {
        ds->slots[ds->nslots++] = (slot_t){ i, i };
        if (duplex && (want < 0 || ds->nslots < want)) ds->slots[ds->nslots++] = (slot_t){ i + 1 < n ? i + 1 : -1, i };
    }
    if (!ds->nslots) { free(ds->slots); ds->slots = NULL; ds->cc = CC_NOMEDIA; return RC_FAILURE; }
    ds->state = 5;
    ds->msg = MSG_XFERREADY;
    return RC_SUCCESS;
}

static int xfer_start(ds_t *ds, int mech)
{
    if (ds->state != 6 || (int)capv(ds, ICAP_XFERMECH) != mech) { ds->cc = CC_SEQERROR; return 0; }
    if (!render(ds)) { ds->cc = CC_OPERATIONERROR; return 0; }
    return 1;
}

static int custom_data(ds_t *ds, int msg, TW_CUSTOMDSDATA *cd)
{
    static const char magic[8] = "TWSTNDN1";
    uint8_t *m;
    int n = 0, i;
    if (ds->state != 4) { ds->cc = CC_SEQERROR; return RC_FAILURE; }
    if (msg == MSG_GET) {
        cd->InfoLength = 8 + 4 * 8 + ds->ncaps * 10;
        m = cd->hData = GlobalAlloc(0x42, cd->InfoLength);
        memcpy(m, magic, 8); memcpy(m + 8, ds->frame, 32);
        for (i = 0; i < ds->ncaps; i++) {
            if (ds->caps[i].flags & F_RO) continue;
            memcpy(m + 40 + n * 10, &ds->caps[i].id, 2); memcpy(m + 42 + n++ * 10, &ds->caps[i].cur, 8);
        }
        cd->InfoLength = 40 + n * 10;
        return RC_SUCCESS;
    }
    if (msg != MSG_SET) { ds->cc = CC_BADPROTOCOL; return RC_FAILURE; }
    m = cd->hData;
    if (!m || cd->InfoLength < 40 || (cd->InfoLength - 40) % 10 || memcmp(m, magic, 8)) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
    for (i = 0; i < (int)(cd->InfoLength - 40) / 10; i++) {
        uint16_t id; double v; cap_t *c;
        memcpy(&id, m + 40 + i * 10, 2); memcpy(&v, m + 42 + i * 10, 8);
        if (!(c = cap_find(ds, id)) || (c->flags & F_RO)) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
        c->cur = v;
        if (id == ICAP_PIXELTYPE) bitdepths(ds);
    }
    memcpy(ds->frame, m + 8, 32);
    return RC_SUCCESS;
}

static int layout(ds_t *ds, int k, int msg, TW_IMAGELAYOUT *l)
{
    double px = per_inch(ds, 0), py = per_inch(ds, 1), f[4];
    if (msg == MSG_SET || msg == MSG_RESET) {
        if (ds->state != 4) { ds->cc = CC_SEQERROR; return RC_FAILURE; }
        cap_find(ds, ICAP_SUPPORTEDSIZES)->cur = 0;
        if (msg == MSG_RESET) { ds->frame[0] = ds->frame[1] = 0; ds->frame[2] = SRC[k].w; ds->frame[3] = SRC[k].h; }
        else {
            f[0] = from_fix(&l->Frame.Left) / px; f[1] = from_fix(&l->Frame.Top) / py;
            f[2] = from_fix(&l->Frame.Right) / px; f[3] = from_fix(&l->Frame.Bottom) / py;
            if (f[2] <= f[0] || f[3] <= f[1] || f[2] <= 0 || f[3] <= 0 || f[0] >= SRC[k].w || f[1] >= SRC[k].h) {
                ds->cc = CC_BADVALUE; return RC_FAILURE;
            }
            ds->frame[0] = fmax(0, f[0]); ds->frame[1] = fmax(0, f[1]);
            ds->frame[2] = fmin(SRC[k].w, f[2]); ds->frame[3] = fmin(SRC[k].h, f[3]);
            if (memcmp(f, ds->frame, sizeof f)) msg = -1;   /* adjusted to the bed */
        }
    } else if (msg != MSG_GET && msg != MSG_GETDEFAULT && msg != MSG_GETCURRENT) { ds->cc = CC_BADPROTOCOL; return RC_FAILURE; }
    memcpy(f, ds->frame, sizeof f);
    if (msg == MSG_GETDEFAULT) { f[0] = f[1] = 0; f[2] = SRC[k].w; f[3] = SRC[k].h; }
    to_fix(&l->Frame.Left, f[0] * px); to_fix(&l->Frame.Top, f[1] * py);
    to_fix(&l->Frame.Right, f[2] * px); to_fix(&l->Frame.Bottom, f[3] * py);
    l->DocumentNumber = ds->state >= 6 ? ds->slots[ds->done].front + 1 : 1;
    l->PageNumber = ds->state >= 6 ? ds->done + 1 : 1;
    l->FrameNumber = 1;
    return msg == -1 ? RC_CHECKSTATUS : RC_SUCCESS;
}

static int write_bmp(ds_t *ds)
{
    uint32_t size, ncol = ds->out.bpp <= 8 ? 1u << ds->out.bpp : 0;
    uint8_t *dib = make_dib(ds, &size), fh[14] = { 'B', 'M' };
    uint32_t total = 14 + size, off = 14 + 40 + 4 * ncol;
    FILE *f = fopen(ds->file.FileName, "wb");
    int ok;
    memcpy(fh + 2, &total, 4); memcpy(fh + 10, &off, 4);
    ok = f && dib && fwrite(fh, 1, 14, f) == 14 && fwrite(dib, 1, size, f) == size;
    if (f && fclose(f)) ok = 0;
    free(dib);
    return ok;
}

static int ds_entry(app_t *a, int k, uint32_t dg, uint16_t dat, uint16_t msg, void *data)
{
    ds_t *ds = &a->ds[k];
    if (dat == DAT_STATUS) {
        TW_STATUS *st = data;
        st->ConditionCode = ds->cc; st->Data = 0; ds->cc = CC_SUCCESS;
        return RC_SUCCESS;
    }
    ds->cc = CC_SUCCESS;
    if (!data && dat != DAT_IMAGEFILEXFER) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
    switch (dg << 16 | dat) {
    case DG_CONTROL << 16 | DAT_CAPABILITY:
        return capability(ds, k, msg, data);
    case DG_CONTROL << 16 | DAT_USERINTERFACE:
        if (msg == MSG_ENABLEDS || msg == MSG_ENABLEDSUIONLY) return enable(ds, k, msg == MSG_ENABLEDSUIONLY);
        if (msg == MSG_DISABLEDS && ds->state == 5) {
            free(ds->slots); ds->slots = NULL; ds->nslots = 0;
            ds->state = 4; ds->msg = MSG_NULL;
            return RC_SUCCESS;
        }
        break;
    case DG_CONTROL << 16 | DAT_EVENT: {
        TW_EVENT *e = data;
        if (msg != MSG_PROCESSEVENT || ds->state < 5) break;
        e->TWMessage = ds->msg;
        if (ds->msg == MSG_NULL) return RC_NOTDSEVENT;
        if (ds->msg == MSG_XFERREADY) ds->state = 6;
        ds->msg = MSG_NULL;
        return RC_DSEVENT;
    }
    case DG_CONTROL << 16 | DAT_PENDINGXFERS: {
        TW_PENDINGXFERS *p = data;
        if (msg == MSG_ENDXFER && ds->state >= 6) {
            slot_t s = ds->slots[ds->done++];
            if (SRC[k].adf && capv(ds, CAP_FEEDERENABLED)) ds->cursor = (s.file >= 0 ? s.file : s.front) + 1;
            free_out(ds);
            ds->memrow = 0;
            ds->state = 6;
            if (ds->done == ds->nslots) end_batch(ds);
        } else if (msg == MSG_RESET && ds->state == 6) end_batch(ds);
        else if (msg != MSG_GET || ds->state < 4) break;
        p->Count = (uint16_t)(ds->state >= 6 ? ds->nslots - ds->done : 0);
        p->EOJ = 0;
        return RC_SUCCESS;
    }
    case DG_CONTROL << 16 | DAT_SETUPMEMXFER: {
        TW_SETUPMEMXFER *s = data;
        uint32_t bpr;
        if (msg != MSG_GET || ds->state < 4 || ds->state > 6) break;
        if (ds->state == 6 && render(ds)) bpr = ds->out.stride;
        else bpr = (uint32_t)((ceil(SRC[k].w * capv(ds, ICAP_XRESOLUTION)) * capv(ds, ICAP_BITDEPTH) + 7) / 8);
        s->MinBufSize = bpr;
        s->Preferred = bpr * (uint32_t)fmax(1, 65536 / bpr);
        s->MaxBufSize = s->Preferred * 16;
        return RC_SUCCESS;
    }
    case DG_CONTROL << 16 | DAT_SETUPFILEXFER: {
        TW_SETUPFILEXFER *f = data;
        if (ds->state < 4 || ds->state > 6) break;
        if (msg == MSG_GET || msg == MSG_GETDEFAULT) { *f = ds->file; if (msg == MSG_GETDEFAULT) { strcpy(f->FileName, "TWAIN.TMP"); f->Format = TWFF_BMP; } return RC_SUCCESS; }
        if (msg == MSG_RESET) { strcpy(ds->file.FileName, "TWAIN.TMP"); ds->file.Format = TWFF_BMP; *f = ds->file; return RC_SUCCESS; }
        if (msg != MSG_SET) break;
        if (f->Format != TWFF_BMP || !memchr(f->FileName, 0, sizeof f->FileName) || !f->FileName[0]) { ds->cc = CC_BADVALUE; return RC_FAILURE; }
        ds->file = *f;
        /* The file names come from Windows code: its folder separator is this system's '/'. */
        for (char *c = ds->file.FileName; *c; c++) if (*c == '\\') *c = '/';
        return RC_SUCCESS;
    }
    case DG_CONTROL << 16 | DAT_CUSTOMDSDATA:
        return custom_data(ds, msg, data);
    case DG_CONTROL << 16 | DAT_ENTRYPOINT:
        if (msg == MSG_SET && ds->state == 4) return RC_SUCCESS;
        break;
    case DG_IMAGE << 16 | DAT_IMAGEINFO: {
        TW_IMAGEINFO *ii = data;
        if (msg != MSG_GET || ds->state < 6) break;
        if (!render(ds)) { ds->cc = CC_OPERATIONERROR; return RC_FAILURE; }
        memset(ii, 0, sizeof *ii);
        to_fix(&ii->XResolution, ds->out.resx / ((int)capv(ds, ICAP_UNITS) == 5 ? 1 : per_inch(ds, 0)));
        to_fix(&ii->YResolution, ds->out.resy / ((int)capv(ds, ICAP_UNITS) == 5 ? 1 : per_inch(ds, 1)));
        ii->ImageWidth = ds->out.w;
        ii->ImageLength = capv(ds, ICAP_UNDEFINEDIMAGESIZE) ? -1 : ds->out.h;
        ii->SamplesPerPixel = ds->out.type == PT_RGB ? 3 : 1;
        for (int i = 0; i < ii->SamplesPerPixel; i++) ii->BitsPerSample[i] = ds->out.bpp / ii->SamplesPerPixel;
        ii->BitsPerPixel = ds->out.bpp;
        ii->PixelType = ds->out.type;
        return RC_SUCCESS;
    }
    case DG_IMAGE << 16 | DAT_IMAGELAYOUT:
        if (ds->state < 4) break;
        return layout(ds, k, msg, data);
    case DG_IMAGE << 16 | DAT_PALETTE8:
        if (msg != MSG_GET || ds->state < 4 || ds->state > 6) break;
        if ((int)capv(ds, ICAP_PIXELTYPE) == PT_RGB) { ds->cc = CC_BADPROTOCOL; return RC_FAILURE; }
        palette(ds, data);
        return RC_SUCCESS;
    case DG_IMAGE << 16 | DAT_IMAGENATIVEXFER: {
        uint32_t size;
        if (msg != MSG_GET) break;
        if (!xfer_start(ds, SX_NATIVE)) return RC_FAILURE;
        if (!(*(void **)data = make_dib(ds, &size))) { ds->cc = CC_LOWMEMORY; return RC_FAILURE; }
        ds->state = 7;
        return RC_XFERDONE;
    }
    case DG_IMAGE << 16 | DAT_IMAGEFILEXFER:
        if (msg != MSG_GET) break;
        if (!xfer_start(ds, SX_FILE)) return RC_FAILURE;
        if (!write_bmp(ds)) { ds->cc = CC_FILEWRITEERROR; return RC_FAILURE; }
        ds->state = 7;
        return RC_XFERDONE;
    case DG_IMAGE << 16 | DAT_IMAGEMEMXFER: {
        TW_IMAGEMEMXFER *x = data;
        uint32_t rows;
        uint8_t *dst;
        if (msg != MSG_GET) break;
        if (ds->state == 6) { if (!xfer_start(ds, SX_MEMORY)) return RC_FAILURE; ds->memrow = 0; }
        else if (ds->state != 7 || !ds->have_out) break;
        dst = (x->Memory.Flags & 0x10) ? GlobalLock(x->Memory.TheMem) : x->Memory.TheMem;
        if (!(x->Memory.Flags & 1) || !(x->Memory.Flags & 0x18) || !dst || x->Memory.Length < (uint32_t)ds->out.stride) {
            ds->cc = CC_BADVALUE; return RC_FAILURE;
        }
        ds->state = 7;
        rows = x->Memory.Length / ds->out.stride;
        if (rows > (uint32_t)(ds->out.h - ds->memrow)) rows = ds->out.h - ds->memrow;
        memcpy(dst, ds->out.bits + (size_t)ds->memrow * ds->out.stride, (size_t)rows * ds->out.stride);
        x->Compression = 0; x->BytesPerRow = ds->out.stride; x->Columns = ds->out.w; x->Rows = rows;
        x->XOffset = 0; x->YOffset = ds->memrow; x->BytesWritten = rows * ds->out.stride;
        ds->memrow += rows;
        return ds->memrow == ds->out.h ? RC_XFERDONE : RC_SUCCESS;
    }
    default:
        ds->cc = CC_BADPROTOCOL;
        return RC_FAILURE;
    }
    ds->cc = CC_SEQERROR;
    return RC_FAILURE;
}

/* ---- the manager ---- */

static void *mem_alloc(uint32_t n) { return GlobalAlloc(0x42, n); }
static void mem_free(void *h) { GlobalFree(h); }
static void *mem_lock(void *h) { return h; }
static void mem_unlock(void *h) { (void)h; }

static int find_source(app_t *a, TW_IDENTITY *id)
{
    int k;
    if (id->Id) for (k = 0; k < 2; k++) if (id->Id == 1000u + k) return k;
    if (!id->ProductName[0]) return 0;   /* the default source */
    for (k = 0; k < 2; k++) if (!strncmp(id->ProductName, SRC[k].name, 34)) return k;
    (void)a;
    return -1;
}

static int identity(app_t *a, uint16_t msg, TW_IDENTITY *id)
{
    int k;
    switch (msg) {
    case MSG_GETDEFAULT: src_identity(0, id); return RC_SUCCESS;
    case MSG_USERSELECT:   /* no dialog: the preselected source, else the default, is chosen */
        k = find_source(a, id);
        src_identity(k < 0 ? 0 : k, id);
        return RC_SUCCESS;
    case MSG_GETFIRST: a->iter = 0; /* fall through */ __attribute__((fallthrough));
    case MSG_GETNEXT:
        if (a->iter >= 2) return RC_ENDOFLIST;
        src_identity(a->iter++, id);
        return RC_SUCCESS;
    case MSG_OPENDS:
        if ((k = find_source(a, id)) < 0) { a->cc = CC_NODS; return RC_FAILURE; }
        if (a->ds[k].state) { a->cc = CC_MAXCONNECTIONS; return RC_FAILURE; }
        src_identity(k, id);
        memset(&a->ds[k], 0, sizeof a->ds[k]);
        ds_defaults(&a->ds[k], k);
        a->ds[k].state = 4;
        return RC_SUCCESS;
    case MSG_CLOSEDS:
        if ((k = find_source(a, id)) < 0 || !a->ds[k].state) { a->cc = CC_NODS; return RC_FAILURE; }
        if (a->ds[k].state != 4) { a->cc = CC_SEQERROR; return RC_FAILURE; }
        free_files(&a->ds[k]);
        a->ds[k].state = 0;
        return RC_SUCCESS;
    }
    a->cc = CC_BADPROTOCOL;
    return RC_FAILURE;
}

EXPORT uint32_t DSM_Entry(TW_IDENTITY *origin, TW_IDENTITY *dest, uint32_t dg, uint16_t dat, uint16_t msg, void *data)
{
    app_t *a = NULL;
    int i;
    if (!origin) return RC_FAILURE;
    for (i = 0; i < NAPPS; i++) if (apps[i].used && apps[i].id == origin->Id && origin->Id) a = &apps[i];
    dg &= 0xffff;
    if (dat == DAT_PARENT && msg == MSG_OPENDSM) {
        if (a) { a->cc = CC_SEQERROR; return RC_FAILURE; }
        for (i = 0; i < NAPPS && apps[i].used; i++) ;
        if (i == NAPPS) { orphan_cc = CC_MAXCONNECTIONS; return RC_FAILURE; }
        memset(&apps[i], 0, sizeof apps[i]);
        apps[i].used = 1;
        apps[i].id = origin->Id = next_id++;
        if (origin->SupportedGroups & DF_APP2) origin->SupportedGroups |= DF_DSM2;
        apps[i].groups = origin->SupportedGroups;
        return RC_SUCCESS;
    }
    if (!a) {
        if (dat == DAT_STATUS && data) { ((TW_STATUS *)data)->ConditionCode = orphan_cc; orphan_cc = CC_SUCCESS; return RC_SUCCESS; }
        orphan_cc = CC_SEQERROR;
        return RC_FAILURE;
    }
    if (dest) {
        for (i = 0; i < 2 && !(dest->Id == 1000u + i && a->ds[i].state); i++) ;
        if (i == 2) { a->cc = CC_BADDEST; return RC_FAILURE; }
        return ds_entry(a, i, dg, dat, msg, data);
    }
    if (dat == DAT_STATUS && data) {
        ((TW_STATUS *)data)->ConditionCode = a->cc; ((TW_STATUS *)data)->Data = 0;
        a->cc = CC_SUCCESS;
        return RC_SUCCESS;
    }
    a->cc = CC_SUCCESS;
    if (dg == DG_CONTROL && dat == DAT_PARENT && msg == MSG_CLOSEDSM) {
        if (a->ds[0].state || a->ds[1].state) { a->cc = CC_SEQERROR; return RC_FAILURE; }
        a->used = 0;
        return RC_SUCCESS;
    }
    if (dg == DG_CONTROL && dat == DAT_IDENTITY && data) return identity(a, msg, data);
    if (dg == DG_CONTROL && dat == DAT_ENTRYPOINT && msg == MSG_GET && data && (a->groups & DF_APP2)) {
        TW_ENTRYPOINT *ep = data;
        ep->Size = sizeof *ep;
        ep->DSM_Entry = (void *)DSM_Entry;
        ep->MemAllocate = (void *)mem_alloc; ep->MemFree = (void *)mem_free;
        ep->MemLock = (void *)mem_lock; ep->MemUnlock = (void *)mem_unlock;
        return RC_SUCCESS;
    }
    a->cc = CC_BADPROTOCOL;
    return RC_FAILURE;
}

/* ---- user32: the message pump; a message arrives while some source is enabled ---- */

typedef struct { void *hwnd; uint32_t message; uintptr_t wParam; intptr_t lParam; uint32_t time; int32_t x, y; } MSG;

EXPORT int32_t GetMessage(MSG *m, void *hwnd, uint32_t min, uint32_t max)
{
    int busy = 0;
    (void)hwnd; (void)min; (void)max;
    for (int i = 0; i < NAPPS; i++)
        for (int k = 0; k < 2; k++) busy |= apps[i].used && apps[i].ds[k].state >= 5;
    memset(m, 0, sizeof *m);
    m->time = (uint32_t)time(NULL);
    m->message = busy ? 0 : WM_QUIT;   /* WM_NULL while a scan runs; an idle queue means quit */
    return busy;
}
EXPORT int32_t GetMessageA(MSG *m, void *h, uint32_t a, uint32_t b) { return GetMessage(m, h, a, b); }
EXPORT int32_t GetMessageW(MSG *m, void *h, uint32_t a, uint32_t b) { return GetMessage(m, h, a, b); }
EXPORT int32_t TranslateMessage(const MSG *m) { (void)m; return 0; }
EXPORT intptr_t DispatchMessage(const MSG *m) { (void)m; return 0; }
EXPORT intptr_t DispatchMessageA(const MSG *m) { (void)m; return 0; }
EXPORT intptr_t DispatchMessageW(const MSG *m) { (void)m; return 0; }
