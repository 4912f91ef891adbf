/*
 * Stand-in for the Windows API calls that RTST makes itself and through NAudio (PLAN D6), for
 * running under Mono on Linux. Mono's dllmap lines (stubs/RTST.exe.config for RTST's own
 * DllImports, stubs/NAudio.dll.config for NAudio's) send these names here:
 *
 *   user32.dll  GetAsyncKeyState  the key's state on the X display (DISPLAY), so a key held with
 *                                 xdotool under Xvfb is seen; 0x8000 while held, 0 otherwise
 *                                 and when there is no display. Known codes: letters, digits,
 *                                 F1-F12, Escape, Enter, Space, arrows, Shift, Control, Alt and
 *                                 their left/right codes; any other code reads 0.
 *               SendMessage       the caption drag (WM_NCLBUTTONDOWN, HT_CAPTION): the form's
 *                                 top-level X window follows the pointer until button 1 is up,
 *                                 as the Windows move loop does. Other messages (WM_SETREDRAW):
 *                                 nothing. Returns 0.
 *               SendMessageA      (WM_SETREDRAW only) does nothing, returns 0.
 *               ReleaseCapture    does nothing, returns TRUE.
 *   gdi32.dll   CreateRoundRectRgn  Mono's Region.FromHrgn reads the handle as a libgdiplus
 *                                 GpRegion, so the region is built with libgdiplus's flat API.
 *               DeleteObject      frees such a region.
 *   winmm.dll   the waveOut calls of NAudio's WaveOut.DeviceCount, WaveOut.GetCapabilities and
 *               WaveOutEvent (open, prepare, write, unprepare, reset, close): one silent device.
 *               Each written buffer is marked done once its play time has passed, buffer after
 *               buffer, by a thread of the device. Nothing is heard.
 */

#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* ---------------------------------------------------------------- user32 */

static pthread_mutex_t key_lock = PTHREAD_MUTEX_INITIALIZER;
static Display *key_display;
static int key_display_tried;

/* The X key symbols that stand for a Windows virtual-key code; 0 ends the list. */
static void keysyms_for_vk(int vk, KeySym syms[3])
{
    syms[0] = syms[1] = syms[2] = 0;
    if (vk >= 'A' && vk <= 'Z')
        syms[0] = XK_a + (vk - 'A');
    else if (vk >= '0' && vk <= '9')
        syms[0] = XK_0 + (vk - '0');
    else if (vk >= 0x70 && vk <= 0x7B)            /* VK_F1 .. VK_F12 */
        syms[0] = XK_F1 + (vk - 0x70);
    else switch (vk) {
    case 0x1B: syms[0] = XK_Escape; break;        /* VK_ESCAPE */
    case 0x0D: syms[0] = XK_Return; syms[1] = XK_KP_Enter; break; /* VK_RETURN */
    case 0x20: syms[0] = XK_space; break;         /* VK_SPACE */
    case 0x25: syms[0] = XK_Left; break;          /* VK_LEFT */
    case 0x26: syms[0] = XK_Up; break;            /* VK_UP */
    case 0x27: syms[0] = XK_Right; break;         /* VK_RIGHT */
    case 0x28: syms[0] = XK_Down; break;          /* VK_DOWN */
    case 0x10: syms[0] = XK_Shift_L; syms[1] = XK_Shift_R; break;     /* VK_SHIFT */
    case 0x11: syms[0] = XK_Control_L; syms[1] = XK_Control_R; break; /* VK_CONTROL */
    case 0x12: syms[0] = XK_Alt_L; syms[1] = XK_Alt_R; break;         /* VK_MENU */
    case 0xA0: syms[0] = XK_Shift_L; break;       /* VK_LSHIFT */
    case 0xA1: syms[0] = XK_Shift_R; break;       /* VK_RSHIFT */
    case 0xA2: syms[0] = XK_Control_L; break;     /* VK_LCONTROL */
    case 0xA3: syms[0] = XK_Control_R; break;     /* VK_RCONTROL */
    case 0xA4: syms[0] = XK_Alt_L; break;         /* VK_LMENU */
    case 0xA5: syms[0] = XK_Alt_R; break;         /* VK_RMENU */
    }
}

int GetAsyncKeyState(int vk)
{
    KeySym syms[3];
    char keys[32];
    int held = 0;

    keysyms_for_vk(vk, syms);
    if (syms[0] == 0)
        return 0;

    pthread_mutex_lock(&key_lock);
    if (!key_display_tried) {
        key_display_tried = 1;
        key_display = XOpenDisplay(NULL);
    }
    if (key_display != NULL) {
        XQueryKeymap(key_display, keys);
        for (int i = 0; syms[i] != 0 && !held; i++) {
            KeyCode code = XKeysymToKeycode(key_display, syms[i]);
            if (code != 0 && (keys[code / 8] & (1 << (code % 8))))
                held = 1;
        }
    }
    pthread_mutex_unlock(&key_lock);
    return held ? 0x8000 : 0;
}

#define WM_NCLBUTTONDOWN 0xA1
#define HT_CAPTION       2

/*
 * The Windows move loop of a caption drag. Mono's X11 driver gives a form's client X window as
 * its Handle; the window Mono moves is the top-level one above it (its whole window, below the
 * root). That window follows the pointer until button 1 is up. Mono holds the pointer grab (the
 * control's Capture), so the pointer is polled on a connection of our own rather than grabbed.
 * Mono reads its events again once the form's handler returns: the motion, the ConfigureNotify
 * of the moves (which gives the form its new Location) and the release, which ends its Capture
 * and raises the control's MouseUp and Click.
 */
static void caption_drag(Window client)
{
    Display *display = XOpenDisplay(NULL);
    Window root, parent, child, *children, top = client;
    int x, y, startX, startY, pointerX, pointerY, winX, winY;
    unsigned int n, width, height, border, depth, mask;

    if (display == NULL)
        return;
    for (;;) {
        XQueryTree(display, top, &root, &parent, &children, &n);
        if (children != NULL)
            XFree(children);
        if (parent == root)
            break;
        top = parent;
    }
    XGetGeometry(display, top, &root, &x, &y, &width, &height, &border, &depth);
    XQueryPointer(display, root, &root, &child, &startX, &startY, &winX, &winY, &mask);
    while (mask & Button1Mask) {
        struct timespec pause = { 0, 10000000 };   /* 10 ms */
        nanosleep(&pause, NULL);
        XQueryPointer(display, root, &root, &child, &pointerX, &pointerY, &winX, &winY, &mask);
        XMoveWindow(display, top, x + pointerX - startX, y + pointerY - startY);
        XFlush(display);
    }
    XCloseDisplay(display);
}

int SendMessage(void *hwnd, int msg, int wparam, int lparam)
{
    if (msg == WM_NCLBUTTONDOWN && wparam == HT_CAPTION)
        caption_drag((Window)hwnd);
    return 0;
}

int SendMessageA(void *hwnd, int msg, int wparam, int lparam)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

/* ---------------------------------------------------------------- gdi32 */

typedef int (*GdipCreatePathFn)(int fillMode, void **path);
typedef int (*GdipAddPathArcFn)(void *path, float x, float y, float width, float height,
                                float startAngle, float sweepAngle);
typedef int (*GdipAddPathRectangleFn)(void *path, float x, float y, float width, float height);
typedef int (*GdipClosePathFigureFn)(void *path);
typedef int (*GdipCreateRegionPathFn)(void *path, void **region);
typedef int (*GdipDeletePathFn)(void *path);
typedef int (*GdipDeleteRegionFn)(void *region);

static void *gdiplus_symbol(const char *name)
{
    /* Mono has loaded libgdiplus already, so this is the same library and its state. */
    static void *lib;
    if (lib == NULL)
        lib = dlopen("libgdiplus.so.0", RTLD_NOW);
    return lib != NULL ? dlsym(lib, name) : NULL;
}

/*
 * A region of the rectangle (left, top) - (right, bottom) whose corners are quarter ellipses of
 * widthEllipse x heightEllipse, as a libgdiplus GpRegion; NULL when it cannot be made.
 */
void *CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
{
    GdipCreatePathFn createPath = (GdipCreatePathFn)gdiplus_symbol("GdipCreatePath");
    GdipAddPathArcFn addArc = (GdipAddPathArcFn)gdiplus_symbol("GdipAddPathArc");
    GdipAddPathRectangleFn addRectangle = (GdipAddPathRectangleFn)gdiplus_symbol("GdipAddPathRectangle");
    GdipClosePathFigureFn closeFigure = (GdipClosePathFigureFn)gdiplus_symbol("GdipClosePathFigure");
    GdipCreateRegionPathFn createRegion = (GdipCreateRegionPathFn)gdiplus_symbol("GdipCreateRegionPath");
    GdipDeletePathFn deletePath = (GdipDeletePathFn)gdiplus_symbol("GdipDeletePath");
    void *path = NULL;
    void *region = NULL;
    float x = left, y = top, w = right - left, h = bottom - top;
    float ew = widthEllipse, eh = heightEllipse;

    if (!createPath || !addArc || !addRectangle || !closeFigure || !createRegion || !deletePath)
        return NULL;
    /* The corner ellipses are never larger than the rectangle. */
    if (ew > w)
        ew = w;
    if (eh > h)
        eh = h;

    if (createPath(0 /* FillModeAlternate */, &path) != 0)
        return NULL;
    if (ew <= 0 || eh <= 0) {
        addRectangle(path, x, y, w, h);
    } else {
        addArc(path, x, y, ew, eh, 180, 90);
        addArc(path, x + w - ew, y, ew, eh, 270, 90);
        addArc(path, x + w - ew, y + h - eh, ew, eh, 0, 90);
        addArc(path, x, y + h - eh, ew, eh, 90, 90);
        closeFigure(path);
    }
    if (createRegion(path, &region) != 0)
        region = NULL;
    deletePath(path);
    return region;
}

/* Only region handles reach DeleteObject (ImageProcessing.DrawPrettyForm). */
int DeleteObject(void *object)
{
    GdipDeleteRegionFn deleteRegion = (GdipDeleteRegionFn)gdiplus_symbol("GdipDeleteRegion");
    return deleteRegion != NULL && object != NULL && deleteRegion(object) == 0;
}

/* ---------------------------------------------------------------- winmm */

#define MMSYSERR_NOERROR     0
#define MMSYSERR_BADDEVICEID 2
#define WAVE_MAPPER          (-1)
#define WHDR_DONE            0x01
#define WHDR_PREPARED        0x02
#define WHDR_INQUEUE         0x10

/* WAVEFORMATEX, as NAudio's WaveFormat class marshals it (Pack = 2). */
#pragma pack(push, 2)
typedef struct {
    uint16_t formatTag;
    uint16_t channels;
    uint32_t samplesPerSec;
    uint32_t avgBytesPerSec;
    uint16_t blockAlign;
    uint16_t bitsPerSample;
    uint16_t extraSize;
} WaveFormatEx;
#pragma pack(pop)

/* WAVEHDR, as NAudio's WaveHeader class lays it out; NAudio keeps it pinned while queued. */
typedef struct WaveHdr {
    void *data;
    int32_t bufferLength;
    int32_t bytesRecorded;
    intptr_t user;
    int32_t flags;
    int32_t loops;
    struct WaveHdr *next;
    intptr_t reserved;
} WaveHdr;

/* WAVEOUTCAPS as NAudio's WaveOutCapabilities struct is marshalled here (product name in ANSI). */
typedef struct {
    uint16_t manufacturerId;
    uint16_t productId;
    uint32_t driverVersion;
    char productName[32];
    uint32_t formats;
    uint16_t channels;
    uint16_t reserved;
    uint32_t support;
    unsigned char manufacturerGuid[16];
    unsigned char productGuid[16];
    unsigned char nameGuid[16];
} WaveOutCaps;

/* One opened output: a queue of written buffers, completed in order by the device thread. */
typedef struct {
    pthread_mutex_t lock;
    pthread_cond_t changed;
    pthread_t thread;
    uint32_t avgBytesPerSec;
    WaveHdr *head;
    WaveHdr *tail;
    struct timespec lastEnd;   /* when the previous buffer finished playing; 0 before any */
    unsigned resets;           /* counts waveOutReset calls */
    int closing;
} WaveOut;

static void mark_done(WaveHdr *hdr)
{
    hdr->next = NULL;
    /* NAudio's playback thread reads the flags without a lock. */
    __atomic_store_n(&hdr->flags, (hdr->flags & ~WHDR_INQUEUE) | WHDR_DONE, __ATOMIC_SEQ_CST);
}

static int later(const struct timespec *a, const struct timespec *b)
{
    return a->tv_sec > b->tv_sec || (a->tv_sec == b->tv_sec && a->tv_nsec > b->tv_nsec);
}

static void *device_thread(void *arg)
{
    WaveOut *device = arg;
    pthread_mutex_lock(&device->lock);
    while (!device->closing) {
        WaveHdr *hdr = device->head;
        unsigned resets = device->resets;
        struct timespec now, end;
        if (hdr == NULL) {
            pthread_cond_wait(&device->changed, &device->lock);
            continue;
        }
        /* A buffer starts when the one before it ends (see waveOutWrite). */
        end = device->lastEnd;
        if (device->avgBytesPerSec > 0) {
            int64_t ns = (int64_t)hdr->bufferLength * 1000000000 / device->avgBytesPerSec;
            end.tv_sec += ns / 1000000000;
            end.tv_nsec += ns % 1000000000;
            if (end.tv_nsec >= 1000000000) {
                end.tv_sec++;
                end.tv_nsec -= 1000000000;
            }
        }
        /* Wait out the buffer's play time unless it is reset or the device closes. */
        while (!device->closing && device->resets == resets) {
            clock_gettime(CLOCK_MONOTONIC, &now);
            if (!later(&end, &now))
                break;
            pthread_cond_timedwait(&device->changed, &device->lock, &end);
        }
        if (!device->closing && device->resets == resets) {
            device->head = hdr->next;
            if (device->head == NULL)
                device->tail = NULL;
            device->lastEnd = end;
            mark_done(hdr);
        }
    }
    pthread_mutex_unlock(&device->lock);
    return NULL;
}

int waveOutGetNumDevs(void)
{
    return 1;
}

int waveOutGetDevCaps(intptr_t deviceId, WaveOutCaps *caps, int size)
{
    if (deviceId != 0 && deviceId != WAVE_MAPPER)
        return MMSYSERR_BADDEVICEID;
    memset(caps, 0, size < (int)sizeof(WaveOutCaps) ? size : (int)sizeof(WaveOutCaps));
    if (size >= (int)sizeof(WaveOutCaps)) {
        strcpy(caps->productName, "Silent output (stand-in)");
        caps->formats = 0xFFFFF;   /* every WAVE_FORMAT_* rate and width */
        caps->channels = 2;
    }
    return MMSYSERR_NOERROR;
}

/*
 * NAudio's WaveOutEvent opens with CALLBACK_EVENT and the handle of an AutoResetEvent. Under Mono
 * that handle is no Windows event and cannot be signalled from here; it needs not be: the
 * playback thread waits on the event for at most DesiredLatency and then looks at every buffer's
 * WHDR_INQUEUE flag, so clearing that flag is what moves playback on.
 */
int waveOutOpen(void **handle, intptr_t deviceId, const WaveFormatEx *format,
                intptr_t callback, intptr_t instance, int flags)
{
    WaveOut *device;
    if (deviceId != 0 && deviceId != WAVE_MAPPER)
        return MMSYSERR_BADDEVICEID;
    device = calloc(1, sizeof(WaveOut));
    pthread_mutex_init(&device->lock, NULL);
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&device->changed, &attr);
    pthread_condattr_destroy(&attr);
    device->avgBytesPerSec = format->avgBytesPerSec;
    pthread_create(&device->thread, NULL, device_thread, device);
    *handle = device;
    return MMSYSERR_NOERROR;
}

int waveOutPrepareHeader(WaveOut *device, WaveHdr *hdr, int size)
{
    hdr->flags |= WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

int waveOutUnprepareHeader(WaveOut *device, WaveHdr *hdr, int size)
{
    hdr->flags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

/*
 * The device's clock starts at the first buffer written after opening or a reset and then runs
 * on: a buffer written late, because WaveOutEvent looks at its buffers only every DesiredLatency
 * rather than on an event, starts where the one before it ended and so may be done at once. A
 * sound is thus done after about its length.
 */
int waveOutWrite(WaveOut *device, WaveHdr *hdr, int size)
{
    pthread_mutex_lock(&device->lock);
    if (device->lastEnd.tv_sec == 0 && device->lastEnd.tv_nsec == 0)
        clock_gettime(CLOCK_MONOTONIC, &device->lastEnd);
    hdr->next = NULL;
    __atomic_store_n(&hdr->flags, (hdr->flags & ~WHDR_DONE) | WHDR_INQUEUE, __ATOMIC_SEQ_CST);
    if (device->tail != NULL)
        device->tail->next = hdr;
    else
        device->head = hdr;
    device->tail = hdr;
    pthread_cond_broadcast(&device->changed);
    pthread_mutex_unlock(&device->lock);
    return MMSYSERR_NOERROR;
}

/* Stops playback: every queued buffer is marked done at once. */
int waveOutReset(WaveOut *device)
{
    pthread_mutex_lock(&device->lock);
    while (device->head != NULL) {
        WaveHdr *hdr = device->head;
        device->head = hdr->next;
        mark_done(hdr);
    }
    device->tail = NULL;
    device->resets++;
    device->lastEnd.tv_sec = 0;
    device->lastEnd.tv_nsec = 0;
    pthread_cond_broadcast(&device->changed);
    pthread_mutex_unlock(&device->lock);
    return MMSYSERR_NOERROR;
}

int waveOutClose(WaveOut *device)
{
    pthread_mutex_lock(&device->lock);
    device->closing = 1;
    pthread_cond_broadcast(&device->changed);
    pthread_mutex_unlock(&device->lock);
    pthread_join(device->thread, NULL);
    pthread_cond_destroy(&device->changed);
    pthread_mutex_destroy(&device->lock);
    free(device);
    return MMSYSERR_NOERROR;
}
