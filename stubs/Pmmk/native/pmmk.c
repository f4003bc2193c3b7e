/*
 * Stands in for the native media engine pmmk.dll (see src/MediaManager/PmmkKernel.cs) and the MP3 decoder
 * mp3dec.dll (Mp3.cs), built as libpmmk.so and mapped to both names by <dllmap> in MediaManager's app.config.
 * The kernel, file IO manager and player start and stop; every licence ("Spike") call refuses, so the program
 * keeps its lite feature set; audio and video transcoding hand on to ffmpeg, the video compatibility check to
 * ffprobe (a CD track TrackNN.cda is read from TrackNN.wav beside it); the WPD data-stream helper is a small COM object that asks the stream itself for its object id.
 * Calls with no host here (metadata, encoders, decoders, music analysis, firmware queries, WMDM, DRM,
 * music-ID submission, the market component) return the engine's failure code.
 */
#include <errno.h>
#include <signal.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

extern char **environ;

typedef int32_t HRESULT;
typedef uint16_t WCHAR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK            0
#define E_NOTIMPL       ((HRESULT)0x80004001)
#define E_NOINTERFACE   ((HRESULT)0x80004002)
#define E_POINTER       ((HRESULT)0x80004003)
#define E_FAIL          ((HRESULT)0x80004005)
#define E_CANCELLED     ((HRESULT)0x8004E00C)   /* the transcoders' user-cancel result */
#define SPIKE_NOLICENSE (-2147163859)           /* ESpikeResults.NOLICENSE */
#define DEC2_ERR_INITFAILED 1                   /* Mp3.EDec2Return.ERR_INITFAILED */

#define EXPORT __attribute__((visibility("default")))

/* ---- strings ---- */

static char *utf8(const WCHAR *w)
{
    size_t n = 0, i, o = 0;
    char *s;
    if (!w) return strdup("");
    while (w[n]) n++;
    s = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (w[i + 1] - 0xDC00); i++; }
        if (c < 0x80) s[o++] = (char)c;
        else if (c < 0x800) { s[o++] = 0xC0 | (c >> 6); s[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { s[o++] = 0xE0 | (c >> 12); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
        else { s = realloc(s, n * 3 + 2 + o); s[o++] = 0xF0 | (c >> 18); s[o++] = 0x80 | ((c >> 12) & 0x3F); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
    }
    s[o] = 0;
    return s;
}

static void copy_w(WCHAR *dst, int chars, const char *ascii)
{
    int i = 0;
    if (!dst || chars <= 0) return;
    for (; ascii[i] && i < chars - 1; i++) dst[i] = (WCHAR)(unsigned char)ascii[i];
    dst[i] = 0;
}

/* ---- child processes ---- */

/* Starts argv with its standard output on a pipe; returns the pid or -1. */
static pid_t run(char *const argv[], FILE **out)
{
    int fds[2];
    pid_t pid;
    posix_spawn_file_actions_t fa;
    if (pipe(fds) != 0) return -1;
    posix_spawn_file_actions_init(&fa);
    posix_spawn_file_actions_adddup2(&fa, fds[1], 1);
    posix_spawn_file_actions_addclose(&fa, fds[0]);
    posix_spawn_file_actions_addopen(&fa, 2, "/dev/null", 1 /* O_WRONLY */, 0);
    if (posix_spawnp(&pid, argv[0], &fa, NULL, argv, environ) != 0) pid = -1;
    posix_spawn_file_actions_destroy(&fa);
    close(fds[1]);
    if (pid < 0) { close(fds[0]); return -1; }
    *out = fdopen(fds[0], "r");
    return pid;
}

static int finish(pid_t pid)
{
    int status = 0;
    while (waitpid(pid, &status, 0) < 0 && errno == EINTR) {}
    return WIFEXITED(status) ? WEXITSTATUS(status) : -1;
}

static double media_seconds(const char *path)
{
    char *argv[] = { "ffprobe", "-v", "error", "-show_entries", "format=duration", "-of", "csv=p=0", (char *)path, NULL };
    FILE *out;
    double seconds = 0;
    pid_t pid = run(argv, &out);
    if (pid < 0) return 0;
    if (fscanf(out, "%lf", &seconds) != 1) seconds = 0;
    fclose(out);
    finish(pid);
    return seconds;
}

/* ---- the transcode progress callback (MediaManager.Interfaces.ITranscodeProgress) ---- */

typedef struct Progress Progress;
typedef struct {
    HRESULT (*QueryInterface)(Progress *, const GUID *, void **);
    uint32_t (*AddRef)(Progress *);
    uint32_t (*Release)(Progress *);
    void (*SetDescription)(Progress *, const WCHAR *);
    void (*SetTotal)(Progress *, uint32_t);
    void (*Begin)(Progress *, const WCHAR *, uint32_t);
    int32_t (*TestCancel)(Progress *);
    int32_t (*End)(Progress *);
    int32_t (*SetCompleted)(Progress *, uint32_t);
} ProgressVtbl;
struct Progress { const ProgressVtbl *vt; };

static const GUID RENDERER_MP3 = { 0xADFA6A4B, 0xA99B, 0x42E3, { 0xAE, 0x1F, 0x08, 0x11, 0x23, 0xAD, 0xA0, 0x4B } };

/* The MP3 templates of TranscodeAudioToMP3 with their bit rates, in kbit/s. */
static const struct { GUID id; int kbps; } MP3_TEMPLATES[] = {
    { { 0x2630F36A, 0x21D2, 0x4132, { 0x8c, 0xb2, 0x54, 0xe4, 0x32, 0x47, 0x9c, 0xf6 } }, 32 },
    { { 0x27A4074A, 0xF668, 0x4757, { 0x83, 0xa4, 0x3f, 0xd9, 0x08, 0xa5, 0xa7, 0xfa } }, 64 },
    { { 0xB0544A55, 0x6623, 0x47f3, { 0xbe, 0xe6, 0xee, 0xea, 0xdb, 0x7d, 0xc6, 0xfb } }, 96 },
    { { 0x47815A24, 0x7E31, 0x4aac, { 0xb0, 0x8b, 0x35, 0x37, 0x3b, 0x60, 0xd6, 0x2d } }, 128 },
    { { 0xEE8A1757, 0xF0F4, 0x43c4, { 0xaf, 0x06, 0xf2, 0x23, 0xd9, 0x81, 0x4a, 0xae } }, 160 },
    { { 0x8AB64A16, 0x81F5, 0x46e6, { 0x81, 0x55, 0x16, 0x11, 0xd5, 0x92, 0x08, 0x8c } }, 192 },
    { { 0x9FFDDD33, 0x86C3, 0x4843, { 0xbb, 0xeb, 0x22, 0x26, 0xaf, 0x40, 0xf3, 0xae } }, 256 },
};

static const char *last_error = "";

/* Runs ffmpeg with the given codec arguments, reporting progress in per mille of the duration. */
static HRESULT ffmpeg_convert(const WCHAR *src, const WCHAR *dst, char *const codec[], int ncodec, Progress *progress)
{
    char *in = utf8(src), *out = utf8(dst);
    char *argv[32], *ext = strrchr(in, '.');
    int n = 0, i, rc;
    FILE *pipe_out;
    char line[256];
    double total;
    int cancelled = 0;
    pid_t pid;

    /* The program builds device paths with Windows separators (MONO_IOMAP maps them for its own file calls). */
    for (i = 0; in[i]; i++) if (in[i] == '\\') in[i] = '/';
    for (i = 0; out[i]; i++) if (out[i] == '\\') out[i] = '/';
    /* A CD track (TrackNN.cda in the CD drive's folder) has its audio in TrackNN.wav beside it. */
    if (ext && !strcasecmp(ext, ".cda")) strcpy(ext, ".wav");
    total = media_seconds(in);

    argv[n++] = "ffmpeg"; argv[n++] = "-nostdin"; argv[n++] = "-y"; argv[n++] = "-v"; argv[n++] = "error";
    argv[n++] = "-progress"; argv[n++] = "pipe:1"; argv[n++] = "-i"; argv[n++] = in;
    for (i = 0; i < ncodec; i++) argv[n++] = codec[i];
    argv[n++] = out; argv[n] = NULL;

    if (progress) progress->vt->Begin(progress, NULL, 1000);
    pid = run(argv, &pipe_out);
    if (pid < 0) { last_error = "ffmpeg could not be started."; free(in); free(out); return E_FAIL; }
    while (fgets(line, sizeof line, pipe_out)) {
        long long us;
        if (progress && sscanf(line, "out_time_us=%lld", &us) == 1 && total > 0) {
            double part = us / 1e6 / total;
            if (part > 1) part = 1;
            if (part < 0) part = 0;
            if (progress->vt->SetCompleted(progress, (uint32_t)(part * 1000))) { cancelled = 1; kill(pid, SIGTERM); break; }
        }
    }
    fclose(pipe_out);
    rc = finish(pid);
    if (cancelled) { unlink(out); free(in); free(out); return E_CANCELLED; }
    if (rc != 0) { last_error = "The file could not be converted."; unlink(out); free(in); free(out); return E_FAIL; }
    if (progress) { progress->vt->SetCompleted(progress, 1000); progress->vt->End(progress); }
    free(in); free(out);
    return S_OK;
}

EXPORT HRESULT TranscodeAudio(const WCHAR *src, const WCHAR *dst, GUID renderer, GUID tmpl, Progress *progress)
{
    char rate[16];
    char *codec[] = { "-vn", "-codec:a", "libmp3lame", "-b:a", rate };
    size_t i;
    if (memcmp(&renderer, &RENDERER_MP3, sizeof(GUID)) != 0) { last_error = "This encoder is not available."; return E_NOTIMPL; }
    for (i = 0; i < sizeof MP3_TEMPLATES / sizeof MP3_TEMPLATES[0]; i++)
        if (memcmp(&tmpl, &MP3_TEMPLATES[i].id, sizeof(GUID)) == 0) break;
    if (i == sizeof MP3_TEMPLATES / sizeof MP3_TEMPLATES[0]) { last_error = "Unknown encoding template."; return E_FAIL; }
    snprintf(rate, sizeof rate, "%dk", MP3_TEMPLATES[i].kbps);
    return ffmpeg_convert(src, dst, codec, 5, progress);
}

EXPORT HRESULT TranscodeVideo(const WCHAR *src, const WCHAR *dst, GUID renderer, GUID tmpl, Progress *progress, int32_t optimizeForDevice)
{
    char *codec[] = { "-codec:v", "libx264", "-profile:v", "main", "-vf", "scale='min(480,iw)':-2", "-codec:a", "aac", "-b:a", "128k" };
    return ffmpeg_convert(src, dst, codec, 10, progress);
}

EXPORT int32_t GetErrorReport(HRESULT hr, int32_t clearDetails, WCHAR *error, int chars)
{
    const char *msg = hr == E_CANCELLED ? "Cancelled." : last_error;
    if (!msg[0]) return 0;
    copy_w(error, chars, msg);
    if (clearDetails) last_error = "";
    return 1;
}

/* ffprobe decides: an MP4 with H.264 or MPEG-4 video no larger than the device's screen, AAC audio. */
EXPORT HRESULT CheckVideoFileCompatibilityStandard(const WCHAR *filePath, int32_t flags)
{
    char *path = utf8(filePath);
    char *argv[] = { "ffprobe", "-v", "error", "-show_entries", "stream=codec_type,codec_name,width,height", "-of", "csv=p=0", path, NULL };
    char line[256], *ext = strrchr(path, '.');
    int maxw = (flags & 0x08) ? 320 : 720, maxh = (flags & 0x08) ? 240 : 480, video = 0, ok = 1;
    FILE *out;
    pid_t pid;
    if (!ext || (strcasecmp(ext, ".mp4") && strcasecmp(ext, ".m4v"))) { free(path); return E_FAIL; }
    pid = run(argv, &out);
    if (pid < 0) { free(path); return E_FAIL; }
    while (fgets(line, sizeof line, out)) {
        char codec[64] = "", type[16] = "";
        int w = 0, h = 0;
        if (sscanf(line, "%63[^,],%15[^,\n],%d,%d", codec, type, &w, &h) < 2) continue;
        if (!strcmp(type, "video")) { video = 1; if ((strcmp(codec, "h264") && strcmp(codec, "mpeg4")) || w > maxw || h > maxh) ok = 0; }
        else if (!strcmp(type, "audio") && strcmp(codec, "aac")) ok = 0;
    }
    fclose(out);
    if (finish(pid) != 0) ok = 0;
    free(path);
    return ok && video ? S_OK : E_FAIL;
}

EXPORT HRESULT CheckVideoFileCompatibilityVerbose(const WCHAR *filePath, int32_t flags, WCHAR *details, int cchDetails)
{
    HRESULT hr = CheckVideoFileCompatibilityStandard(filePath, flags);
    copy_w(details, cchDetails, hr == S_OK ? "Compatible." : "Not an MP4 file with H.264 or MPEG-4 video and AAC audio that fits the screen.");
    return hr;
}

/* ---- kernel, file IO manager, player ---- */

static int kernel_started;

EXPORT void InitializeKernel(int32_t preLoadSlowFFPlugs) { kernel_started = 1; }
EXPORT void TerminateKernel(void) { kernel_started = 0; }
EXPORT HRESULT NewFileIOManager(uint64_t *handle) { static uint64_t next = 1; *handle = next++; return kernel_started ? S_OK : E_FAIL; }
EXPORT HRESULT GetFileIOManager(uint64_t *handle) { *handle = 1; return kernel_started ? S_OK : E_FAIL; }
EXPORT HRESULT DeleteFileIOManager(uint64_t handle) { return S_OK; }
EXPORT HRESULT GCPlayer_Init(uint64_t fileIOManHandle) { return kernel_started ? S_OK : E_FAIL; }
EXPORT HRESULT GCPlayer_Terminate(void) { return S_OK; }
EXPORT void GetAppName(WCHAR *name) { name[0] = 0; }
EXPORT void GetAppShortName(WCHAR *name) { name[0] = 0; }

/* ---- licence: every check refuses ---- */

EXPORT int32_t InitializeSpike(int32_t family, const WCHAR *product, void *hinst, void *hwnd, int32_t langid, const WCHAR *extra) { return 0; }
EXPORT int32_t GetProductSpikeInformation(WCHAR *user, WCHAR *company, WCHAR *key, WCHAR *machine, int chars)
{
    copy_w(user, chars, ""); copy_w(company, chars, ""); copy_w(key, chars, ""); copy_w(machine, chars, "");
    return SPIKE_NOLICENSE;
}
EXPORT int32_t Spike_EnterSerial(void *hinst, void *hwnd) { return 0; }
EXPORT int32_t Spike_UpdateUserInfo(void *hinst, void *hwnd) { return 0; }
EXPORT int32_t Spike_SecurityCheck(int32_t *daysLeft, int32_t *featureSet, int32_t speed) { *daysLeft = 0; return SPIKE_NOLICENSE; }
EXPORT void TerminateSpike(void) {}

/* ---- no host here: the engine's failure code ---- */

EXPORT HRESULT OpenMetadataForRead(const WCHAR *f, void **meta) { return E_NOTIMPL; }
EXPORT HRESULT WriteMetadataForFile(const WCHAR *f, void *items, int n) { return E_NOTIMPL; }
EXPORT HRESULT WriteMetadataForFileEx(const WCHAR *f, void *items, int n, int t, const WCHAR *m, uint32_t cb, void *b) { return E_NOTIMPL; }
EXPORT HRESULT WriteMetadataForFileEx2(const WCHAR *f, void *items, int n, uint32_t cb, void *b) { return E_NOTIMPL; }
EXPORT HRESULT WriteMetadataForFileEx3(const WCHAR *f, void *items, int n, int t, const WCHAR *m, uint32_t cb, void *b, uint32_t cb2, void *b2) { return E_NOTIMPL; }
EXPORT HRESULT SaveDiskTHMDib(const WCHAR *f, const WCHAR *a, const WCHAR *b, const WCHAR *c, const WCHAR *d, const WCHAR *e, void *bih) { return E_NOTIMPL; }
EXPORT HRESULT RegisterPluginForFile(const WCHAR *f, void *hwnd) { return E_NOTIMPL; }
EXPORT HRESULT AudioEncodeOpen(const WCHAR *f, GUID r, GUID t, void *wf, uint64_t *h, uint32_t *cb) { *h = 0; *cb = 0; return E_NOTIMPL; }
EXPORT uint32_t AudioEncodeBlock(uint64_t h, void *b, uint32_t n, uint32_t *used) { return (uint32_t)E_NOTIMPL; }
EXPORT HRESULT AudioEncodeMetadata(uint64_t h, void *items, int n) { return E_NOTIMPL; }
EXPORT HRESULT AudioEncodeClose(uint64_t h) { return E_NOTIMPL; }
EXPORT HRESULT AudioDecodeOpen(const WCHAR *f, void *wf, uint64_t *h, uint32_t *cb, uint64_t *size) { *h = 0; *cb = 0; *size = 0; return E_NOTIMPL; }
EXPORT HRESULT AudioDecodeBlock(uint64_t h, void *b, uint32_t n, uint32_t *got) { return E_NOTIMPL; }
EXPORT HRESULT AudioDecodeClose(uint64_t h) { return E_NOTIMPL; }
EXPORT HRESULT MusicAnalysisOpen(void *wf, uint64_t *h) { *h = 0; return E_NOTIMPL; }
EXPORT HRESULT MusicAnalysisAnalyseBuffer(uint64_t h, void *b, uint32_t n) { return E_NOTIMPL; }
EXPORT HRESULT MusicAnalysisGetAnalysisResultSMFMF(uint64_t h, void *b, uint32_t *n) { return E_NOTIMPL; }
EXPORT HRESULT MusicAnalysisClose(uint64_t h) { return E_NOTIMPL; }
EXPORT HRESULT QueryPSPFirmwareVersion(const char *drive, WCHAR *version, int32_t *chars) { return E_NOTIMPL; }
EXPORT HRESULT QueryPSPFirmwareRegion(const char *drive, int32_t *region) { return E_NOTIMPL; }
EXPORT intptr_t DllCreateWMDMWrapper(void **p) { *p = NULL; return E_NOTIMPL; }
EXPORT intptr_t DllCreateWMLicManagement(void **p) { *p = NULL; return E_NOTIMPL; }
EXPORT intptr_t DllCreateGracenoteMusicIDSubmit(void **p) { *p = NULL; return E_NOTIMPL; }
EXPORT HRESULT SfMarket_CreateComObject(void **market, const WCHAR *upsellFile) { return E_NOTIMPL; }
EXPORT HRESULT SfMarket_ReadConfiguration(void *market, void *hGlobal) { return E_NOTIMPL; }
EXPORT HRESULT SfMarket_WriteConfiguration(void *market, void **hGlobal, int32_t *cb) { *hGlobal = NULL; *cb = 0; return E_NOTIMPL; }
EXPORT HRESULT SfMarket_InitSpike2InMarket(void *market, int32_t demo, int32_t trialKey) { return E_NOTIMPL; }

/* mp3dec.dll: no decoder here */
EXPORT uint32_t mp3dec2GetVersion(void) { return 0; }
EXPORT int32_t mp3dec2ScanBufferFormat(void *b, int n, void *wf, int force) { return DEC2_ERR_INITFAILED; }
EXPORT int32_t mp3dec2BufferSize(void *ctx, void *src, void *dst, int given) { return DEC2_ERR_INITFAILED; }
EXPORT int32_t mp3dec2Open(void *ctx, int query) { return DEC2_ERR_INITFAILED; }
EXPORT int32_t mp3dec2Close(void *ctx) { return DEC2_ERR_INITFAILED; }
EXPORT int32_t mp3dec2Convert(void *ctx, void *src, void *dst) { return DEC2_ERR_INITFAILED; }
EXPORT int32_t mp3dec2Reset(void *ctx) { return DEC2_ERR_INITFAILED; }

/* ---- the WPD data-stream helper (MediaManager.Interfaces.IPortableDeviceDataStreamHelper) ---- */

/* MediaManager.WpdApi.IPortableDeviceDataStream: GetObjectID is the first method after IUnknown. */
static const GUID IID_IPortableDeviceDataStream = { 0x88e04db3, 0x1012, 0x4d64, { 0x99, 0x96, 0xf7, 0x03, 0xa9, 0x50, 0xd3, 0xf4 } };
static const GUID IID_IUnknown = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IPortableDeviceDataStreamHelper = { 0x4d9c7f0a, 0x3b1e, 0x4a6e, { 0x9a, 0x51, 0x0d, 0x1f, 0x3c, 0x5e, 0x7a, 0x03 } };

typedef struct Unknown Unknown;
typedef struct {
    HRESULT (*QueryInterface)(Unknown *, const GUID *, void **);
    uint32_t (*AddRef)(Unknown *);
    uint32_t (*Release)(Unknown *);
    HRESULT (*GetObjectID)(Unknown *, WCHAR **);
} DataStreamVtbl;
struct Unknown { const DataStreamVtbl *vt; };

typedef struct Helper Helper;
typedef struct {
    HRESULT (*QueryInterface)(Helper *, const GUID *, void **);
    uint32_t (*AddRef)(Helper *);
    uint32_t (*Release)(Helper *);
    HRESULT (*GetObjectID)(Helper *, Unknown *, WCHAR **);
} HelperVtbl;
struct Helper { const HelperVtbl *vt; int refs; };

static HRESULT helper_qi(Helper *h, const GUID *iid, void **p)
{
    if (!memcmp(iid, &IID_IUnknown, sizeof(GUID)) || !memcmp(iid, &IID_IPortableDeviceDataStreamHelper, sizeof(GUID))) {
        *p = h; h->refs++; return S_OK;
    }
    *p = NULL;
    return E_NOINTERFACE;
}
static uint32_t helper_addref(Helper *h) { return ++h->refs; }
static uint32_t helper_release(Helper *h) { int r = --h->refs; if (r == 0) free(h); return r; }

/* The id is a copy in memory the caller frees (CoTaskMemFree is free here). */
static HRESULT helper_get_object_id(Helper *h, Unknown *stream, WCHAR **id)
{
    Unknown *ds = NULL;
    WCHAR *sid = NULL, *copy;
    size_t n = 0;
    HRESULT hr;
    if (!stream || !id) return E_POINTER;
    hr = stream->vt->QueryInterface(stream, &IID_IPortableDeviceDataStream, (void **)&ds);
    if (hr != S_OK) return hr;
    hr = ds->vt->GetObjectID(ds, &sid);
    ds->vt->Release(ds);
    if (hr != S_OK || !sid) return hr != S_OK ? hr : E_FAIL;
    while (sid[n]) n++;
    copy = malloc((n + 1) * sizeof(WCHAR));
    memcpy(copy, sid, (n + 1) * sizeof(WCHAR));
    *id = copy;
    return S_OK;
}

static const HelperVtbl helper_vtbl = { helper_qi, helper_addref, helper_release, helper_get_object_id };

EXPORT intptr_t DllCreatePortableDeviceDataStreamHelper(void **p)
{
    Helper *h = malloc(sizeof *h);
    h->vt = &helper_vtbl;
    h->refs = 1;
    *p = h;
    return S_OK;
}
