/* Stand-in for the Windows window manager's user32 functions that the add-in calls: SpotLight's
   FindWindowEx, GetDC, ReleaseDC, GetWindowRect, GetWindowLong, SetWindowLong and SetParent, and
   BKBaseWindow's ReleaseCapture and SendMessage (Library.dll.config maps user32 here). Office's
   windows are not here, so no window is found and none is moved; window longs are kept per window
   and index as the window manager keeps them. */
#include <stdint.h>

static struct { void *window; int32_t index; uint32_t value; } longs[256];
static int count;

void *FindWindowEx(void *parent, void *after, const char *cls, const char *title) { return 0; }

void *GetDC(void *window) { return (void *)1; }

int ReleaseDC(void *window, void *dc) { return 1; }

/* No window is found, so the rectangle is left as it was given. */
int GetWindowRect(void *window, void *rect) { return 0; }

/* The slot that holds this window's value at this index, or -1. */
static int find(void *window, int32_t index)
{
    for (int i = 0; i < count; i++)
        if (longs[i].window == window && longs[i].index == index) return i;
    return -1;
}

uint32_t GetWindowLong(void *window, int32_t index)
{
    int i = find(window, index);
    return i < 0 ? 0 : longs[i].value;
}

/* Keeps the value and answers the one before. */
uint32_t SetWindowLong(void *window, int32_t index, uint32_t value)
{
    int i = find(window, index);
    if (i < 0) {
        if (count == 256) return 0;
        i = count++;
        longs[i].window = window;
        longs[i].index = index;
        longs[i].value = 0;
    }
    uint32_t old = longs[i].value;
    longs[i].value = value;
    return old;
}

/* The window stays top-level; no earlier parent. */
void *SetParent(void *child, void *parent) { return 0; }

int ReleaseCapture(void) { return 1; }

/* Nothing moves the window. */
intptr_t SendMessage(void *window, int32_t message, intptr_t wparam, intptr_t lparam) { return 0; }
