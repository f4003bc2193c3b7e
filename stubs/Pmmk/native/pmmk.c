/*
 * Stands in for the native media engine pmmk.dll (see src/MediaManager/PmmkKernel.cs) and the MP3 decoder
 * mp3dec.dll (Mp3.cs), built as libpmmk.so and mapped to both names by <dllmap> in MediaManager's app.config.
 * The kernel, file IO manager and player start and stop; every licence ("Spike") call refuses, so the program
 * keeps its lite feature set; audio and video transcoding hand on to ffmpeg, the video compatibility check to
 * ffprobe (a CD track TrackNN.cda is read from TrackNN.wav beside it); the WPD data-stream helper is a small COM object that asks the stream itself for its object id.
 * Metadata (MediaManager.Interfaces.IMetadataRead) is read through ffprobe, frames and the cover picture through
 * ffmpeg, and edited tags are written back by an ffmpeg stream copy.
 * Calls with no host here (encoders, decoders, music analysis, firmware queries, WMDM, DRM,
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
        /* Every string this engine is given is a path, and the program builds device paths with Windows
           separators (MONO_IOMAP maps them for its own file calls, not for ffmpeg's). */
        if (c == '\\') c = '/';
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

/* ---- metadata (MediaManager.Interfaces.IMetadataRead, MetadataItem, MetadataEnum) ---- */

enum { M_TITLE, M_SUBTITLE, M_ARTIST, M_ALBUMARTIST, M_ALBUM, M_GENRE, M_YEAR, M_TRACK, M_DESCRIPTION, M_RATING,
       M_GNFILEID, M_GNEXTDATA, M_BITRATE, M_DURATION, M_AUDIOSTREAMS, M_VIDEOSTREAMS, M_H264, M_WIDTH, M_HEIGHT, M_FPS };

/* The tag each text id is stored under (ffmpeg's generic names). */
static const char *const TAG_KEYS[] = { "title", "subtitle", "artist", "album_artist", "album", "genre", "date", "track",
                                        "comment", "rating", "gracenotefileid", "gracenoteextendeddata" };
#define TEXT_IDS (int)(sizeof TAG_KEYS / sizeof TAG_KEYS[0])

/* The layout is 260 UTF-16 units of text, but Mono's marshaller moves a by-value char array one byte a
 * character (Latin-1) into the first 260 bytes of that space, so the text is kept in that form here. */
typedef struct { int32_t id; uint8_t text[520]; int32_t count; int64_t number; double real; } MetadataItem;

typedef struct Meta Meta;
typedef struct {
    HRESULT (*QueryInterface)(Meta *, const GUID *, void **);
    uint32_t (*AddRef)(Meta *);
    uint32_t (*Release)(Meta *);
    int32_t (*Read)(Meta *, int32_t, MetadataItem *);
    void (*GetBestThumb)(Meta *, int32_t *, void *, int32_t, int32_t, int32_t *, int32_t);
    void (*GetThumbForIndex)(Meta *, int32_t, void *, int32_t, int32_t, int32_t *, int32_t);
    int32_t (*IsPictureAvailable)(Meta *, int32_t, int32_t *);
    int32_t (*GetPicture)(Meta *, int32_t, const WCHAR *, const WCHAR *, int32_t *, uint8_t *);
    int32_t (*IsSmfmfAvailable)(Meta *, int32_t *);
    int32_t (*GetSmfmf)(Meta *, int32_t *, uint8_t *);
} MetaVtbl;
struct Meta {
    const MetaVtbl *vt;
    int refs;
    char *path;
    char *tags[TEXT_IDS];
    double seconds, fps;
    long long bitrate;
    int audio, video, h264, width, height, pic_stream;
    uint8_t *pic;
    size_t pic_size;
};

static const GUID IID_IMetadataRead = { 0x6C1D8F52, 0x3B0E, 0x4C5A, { 0x9E, 0x57, 0x2A, 0x8E, 0x0F, 0x4B, 0x7D, 0x31 } };
static const GUID IID_IUnknown_ = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

static HRESULT meta_qi(Meta *m, const GUID *iid, void **p)
{
    if (!memcmp(iid, &IID_IUnknown_, sizeof(GUID)) || !memcmp(iid, &IID_IMetadataRead, sizeof(GUID))) { *p = m; m->refs++; return S_OK; }
    *p = NULL;
    return E_NOINTERFACE;
}
static uint32_t meta_addref(Meta *m) { return ++m->refs; }
static uint32_t meta_release(Meta *m)
{
    int i, r = --m->refs;
    if (r) return r;
    for (i = 0; i < TEXT_IDS; i++) free(m->tags[i]);
    free(m->path); free(m->pic); free(m);
    return 0;
}

/* UTF-8 to at most chars Latin-1 characters (others become '?'); returns the count. */
static int to_latin1(uint8_t *dst, int chars, const char *s)
{
    int n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n < chars) {
        uint32_t c = *p++;
        if (c >= 0xF0 && p[0] && p[1] && p[2]) { c = ((c & 7) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0 && p[0] && p[1]) { c = ((c & 15) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0 && p[0]) { c = ((c & 31) << 6) | (p[0] & 0x3F); p += 1; }
        dst[n++] = c < 0x100 ? (uint8_t)c : '?';
    }
    return n;
}

static int32_t meta_read(Meta *m, int32_t id, MetadataItem *item)
{
    const char *text;
    if (!item) return 0;
    item->id = id;
    item->count = 0;
    item->number = 0;
    item->real = 0;
    switch (id) {
    case M_BITRATE: item->number = m->bitrate; return 1;
    case M_DURATION: item->number = (int64_t)(m->seconds * 1000 + 0.5); return 1;
    case M_AUDIOSTREAMS: item->number = m->audio; return 1;
    case M_VIDEOSTREAMS: item->number = m->video; return 1;
    case M_H264: item->number = m->h264; return 1;
    case M_WIDTH: item->number = m->width; return 1;
    case M_HEIGHT: item->number = m->height; return 1;
    case M_FPS: item->real = m->fps; return 1;
    }
    if (id < 0 || id >= TEXT_IDS || !(text = m->tags[id])) return 0;
    item->count = to_latin1(item->text, 260, text);
    if (id == M_TRACK) item->number = atoi(text);
    return 1;
}

/* Reads one frame at the given time, scaled to width x height, as 32-bit BGRX pixels. */
static int read_frame(Meta *m, double at, uint8_t *pixels, int width, int height)
{
    char ss[32], scale[48];
    char *argv[] = { "ffmpeg", "-nostdin", "-v", "error", "-ss", ss, "-i", m->path, "-map", "0:V:0", "-frames:v", "1",
                     "-vf", scale, "-f", "rawvideo", "-pix_fmt", "bgra", "pipe:1", NULL };
    size_t want = (size_t)width * height * 4, got = 0, n;
    FILE *out;
    pid_t pid;
    if (!pixels || width <= 0 || height <= 0) return -1;
    snprintf(ss, sizeof ss, "%.3f", at);
    snprintf(scale, sizeof scale, "scale=%d:%d", width, height);
    pid = run(argv, &out);
    if (pid < 0) return -1;
    while (got < want && (n = fread(pixels + got, 1, want - got, out)) > 0) got += n;
    fclose(out);
    return finish(pid) == 0 && got == want ? width * height : -1;
}

static void meta_best_thumb(Meta *m, int32_t *frame, void *pixels, int32_t w, int32_t h, int32_t *count, int32_t checkers)
{
    if (frame) *frame = 0;
    *count = read_frame(m, m->seconds / 10, pixels, w, h);
}

static void meta_thumb_for_index(Meta *m, int32_t index, void *pixels, int32_t w, int32_t h, int32_t *count, int32_t checkers)
{
    *count = read_frame(m, m->fps > 0 ? index / m->fps : 0, pixels, w, h);
}

/* The attached picture (cover art) as stored in the file. */
static int32_t meta_picture_available(Meta *m, int32_t type, int32_t *size)
{
    if (!m->pic && m->pic_stream >= 0) {
        char map[16], chunk[4096];
        char *argv[] = { "ffmpeg", "-nostdin", "-v", "error", "-i", m->path, "-map", map, "-c", "copy", "-f", "image2pipe", "pipe:1", NULL };
        FILE *out;
        size_t n;
        pid_t pid;
        snprintf(map, sizeof map, "0:%d", m->pic_stream);
        pid = run(argv, &out);
        if (pid >= 0) {
            while ((n = fread(chunk, 1, sizeof chunk, out)) > 0) { m->pic = realloc(m->pic, m->pic_size + n); memcpy(m->pic + m->pic_size, chunk, n); m->pic_size += n; }
            fclose(out);
            if (finish(pid) != 0) { free(m->pic); m->pic = NULL; m->pic_size = 0; }
        }
        if (!m->pic) m->pic_stream = -1;
    }
    *size = (int32_t)m->pic_size;
    return m->pic != NULL;
}

static int32_t meta_get_picture(Meta *m, int32_t type, const WCHAR *mime, const WCHAR *desc, int32_t *size, uint8_t *buffer)
{
    int32_t have;
    if (!meta_picture_available(m, type, &have) || !buffer || *size < have) return 0;
    memcpy(buffer, m->pic, have);
    *size = have;
    return 1;
}

static int32_t meta_smfmf_available(Meta *m, int32_t *size) { *size = 0; return 0; }
static int32_t meta_get_smfmf(Meta *m, int32_t *size, uint8_t *buffer) { return 0; }

static const MetaVtbl meta_vtbl = { meta_qi, meta_addref, meta_release, meta_read, meta_best_thumb, meta_thumb_for_index,
                                    meta_picture_available, meta_get_picture, meta_smfmf_available, meta_get_smfmf };

EXPORT HRESULT OpenMetadataForRead(const WCHAR *fileName, Meta **meta)
{
    char *path = utf8(fileName);
    char *argv[] = { "ffprobe", "-v", "error", "-show_entries",
                     "format=duration,bit_rate:format_tags:stream=index,codec_type,codec_name,width,height,avg_frame_rate:stream_disposition=attached_pic",
                     "-of", "default", path, NULL };
    char line[1024], codec[64] = "", type[16] = "";
    int index = -1, width = 0, height = 0, attached = 0, i, num, den;
    double fps = 0;
    FILE *out;
    Meta *m;
    pid_t pid = run(argv, &out);
    *meta = NULL;
    if (pid < 0) { free(path); return E_FAIL; }
    m = calloc(1, sizeof *m);
    m->vt = &meta_vtbl;
    m->refs = 1;
    m->path = path;
    m->pic_stream = -1;
    while (fgets(line, sizeof line, out)) {
        char *value = strchr(line, '=');
        line[strcspn(line, "\r\n")] = 0;
        if (!strcmp(line, "[/STREAM]")) {
            if (!strcmp(type, "audio")) m->audio++;
            else if (!strcmp(type, "video") && attached) m->pic_stream = index;
            else if (!strcmp(type, "video") && m->video++ == 0) {
                m->width = width; m->height = height; m->fps = fps; m->h264 = !strcmp(codec, "h264");
            }
            codec[0] = type[0] = 0; index = -1; width = height = attached = 0; fps = 0;
            continue;
        }
        if (!value) continue;
        *value++ = 0;
        if (!strcmp(line, "index")) index = atoi(value);
        else if (!strcmp(line, "codec_name")) snprintf(codec, sizeof codec, "%s", value);
        else if (!strcmp(line, "codec_type")) snprintf(type, sizeof type, "%s", value);
        else if (!strcmp(line, "width")) width = atoi(value);
        else if (!strcmp(line, "height")) height = atoi(value);
        else if (!strcmp(line, "avg_frame_rate") && sscanf(value, "%d/%d", &num, &den) == 2 && den) fps = (double)num / den;
        else if (!strcmp(line, "DISPOSITION:attached_pic")) attached = atoi(value);
        else if (!strcmp(line, "duration")) m->seconds = atof(value);
        else if (!strcmp(line, "bit_rate")) m->bitrate = atoll(value);
        else if (!strncmp(line, "TAG:", 4))
            for (i = 0; i < TEXT_IDS; i++)
                if (!strcasecmp(line + 4, TAG_KEYS[i]) || (i == M_YEAR && !strcasecmp(line + 4, "year")) || (i == M_DESCRIPTION && !strcasecmp(line + 4, "description")))
                    if (!m->tags[i]) m->tags[i] = strdup(value);
    }
    fclose(out);
    if (finish(pid) != 0) { meta_release(m); return E_FAIL; }
    *meta = m;
    return S_OK;
}

/* Writes the tags (and a front cover) with an ffmpeg stream copy into a file beside it, then replaces the file. */
static HRESULT write_metadata(const WCHAR *fileName, const MetadataItem *items, int n, const uint8_t *picture, uint32_t pictureSize)
{
    char *path = utf8(fileName), *slash, *tmp, *argv[64], *texts[32], cover[] = "/tmp/pmmk-coverXXXXXX";
    int a = 0, t = 0, i, rc;
    FILE *out;
    pid_t pid;
    tmp = malloc(strlen(path) + 8);
    strcpy(tmp, path);
    slash = strrchr(tmp, '/');
    slash = slash ? slash + 1 : tmp;
    memmove(slash + 6, slash, strlen(slash) + 1);
    memcpy(slash, ".pmmk-", 6);
    argv[a++] = "ffmpeg"; argv[a++] = "-nostdin"; argv[a++] = "-y"; argv[a++] = "-v"; argv[a++] = "error"; argv[a++] = "-i"; argv[a++] = path;
    if (picture && pictureSize) {
        int fd = mkstemp(cover);
        if (fd < 0 || write(fd, picture, pictureSize) != (ssize_t)pictureSize) { if (fd >= 0) close(fd); picture = NULL; }
        else { close(fd); argv[a++] = "-i"; argv[a++] = cover; }
    }
    if (picture && pictureSize) { argv[a++] = "-map"; argv[a++] = "0:a"; argv[a++] = "-map"; argv[a++] = "1:0"; argv[a++] = "-disposition:v:0"; argv[a++] = "attached_pic"; }
    else { argv[a++] = "-map"; argv[a++] = "0"; }
    argv[a++] = "-c"; argv[a++] = "copy";
    for (i = 0; i < n && t < 24; i++) {
        char *value;
        int id = items[i].id, count = items[i].count < 0 ? 0 : items[i].count > 260 ? 260 : items[i].count;
        if (id < 0 || id >= TEXT_IDS) continue;
        if (id == M_TRACK && count == 0) {
            value = malloc(24);
            if (items[i].number) snprintf(value, 24, "%lld", (long long)items[i].number); else value[0] = 0;
        } else {
            int k, o = 0;
            value = malloc(count * 2 + 1);
            for (k = 0; k < count; k++) {
                uint8_t c = items[i].text[k];
                if (c < 0x80) value[o++] = c; else { value[o++] = 0xC0 | (c >> 6); value[o++] = 0x80 | (c & 0x3F); }
            }
            value[o] = 0;
        }
        texts[t] = malloc(strlen(TAG_KEYS[id]) + strlen(value) + 2);
        sprintf(texts[t], "%s=%s", TAG_KEYS[id], value);
        free(value);
        argv[a++] = "-metadata"; argv[a++] = texts[t++];
    }
    argv[a++] = tmp; argv[a] = NULL;
    pid = run(argv, &out);
    rc = -1;
    if (pid >= 0) { fclose(out); rc = finish(pid); }
    if (rc == 0 && rename(tmp, path) != 0) rc = -1;
    if (rc != 0) { unlink(tmp); last_error = "The tags could not be written to the file."; }
    if (picture && pictureSize) unlink(cover);
    for (i = 0; i < t; i++) free(texts[i]);
    free(tmp); free(path);
    return rc == 0 ? S_OK : E_FAIL;
}

/* The music-analysis block (SMFMF) has no place here and is left out. */
EXPORT HRESULT WriteMetadataForFile(const WCHAR *f, const MetadataItem *items, int n) { return write_metadata(f, items, n, NULL, 0); }
EXPORT HRESULT WriteMetadataForFileEx(const WCHAR *f, const MetadataItem *items, int n, int t, const WCHAR *m, uint32_t cb, const uint8_t *b) { return write_metadata(f, items, n, b, cb); }
EXPORT HRESULT WriteMetadataForFileEx2(const WCHAR *f, const MetadataItem *items, int n, uint32_t cb, void *b) { return write_metadata(f, items, n, NULL, 0); }
EXPORT HRESULT WriteMetadataForFileEx3(const WCHAR *f, const MetadataItem *items, int n, int t, const WCHAR *m, uint32_t cb, const uint8_t *b, uint32_t cb2, void *b2) { return write_metadata(f, items, n, b, cb); }

/* ---- no host here: the engine's failure code ---- */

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
