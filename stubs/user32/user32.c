/* Stand-in for the three user32 calls with which the add-in puts its 3D form into Visio's anchor
 * window (AnchorWindow.NativeMethods): there is no user32 under Mono. It keeps the parent and the
 * style it is given for each window, reports success and moves no window. Mono loads it through
 * the <dllmap> in Bravoro.dll.config. */
#include <errno.h>
#include <stdint.h>

#define SLOTS 256

static int32_t windows[SLOTS], parents[SLOTS], styles[SLOTS];

static int slot(int32_t hwnd)
{
    int i;
    for (i = 0; i < SLOTS && windows[i] != 0 && windows[i] != hwnd; i++)
        ;
    if (i == SLOTS)
        i = (uint32_t)hwnd % SLOTS;
    windows[i] = hwnd;
    return i;
}

/* Returns the previous parent, or the desktop (1) for a window that had none. */
int32_t SetParent(int32_t child, int32_t parent)
{
    int i = slot(child);
    int32_t previous = parents[i] ? parents[i] : 1;
    parents[i] = parent;
    errno = 0;
    return previous;
}

int32_t SetWindowLongW(int32_t hwnd, int32_t index, int32_t value)
{
    int i = slot(hwnd);
    int32_t previous = styles[i];
    styles[i] = value;
    errno = 0;
    return previous;
}

int32_t GetWindowLongW(int32_t hwnd, int32_t index)
{
    errno = 0;
    return styles[slot(hwnd)];
}
