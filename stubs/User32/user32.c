/* Stand-in for the Windows window manager's user32.dll under Mono (no native Windows windows here): the calls the editors make, each answering as for a window that does not exist. */
#include <stdint.h>
#include <string.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

/* No native window has the focus. */
intptr_t GetForegroundWindow(void) { return 0; }

/* No rectangle is known for a window: the rectangle stays empty and the call fails. */
int32_t GetWindowRect(intptr_t hwnd, RECT *rect) { (void)hwnd; if (rect) memset(rect, 0, sizeof *rect); return 0; }

/* Window attributes of a window that does not exist: nothing is set, the previous value is 0. */
intptr_t SetWindowLongPtrW(intptr_t hwnd, int32_t index, intptr_t value) { (void)hwnd; (void)index; (void)value; return 0; }
intptr_t SetWindowLongW(intptr_t hwnd, int32_t index, intptr_t value) { return SetWindowLongPtrW(hwnd, index, value); }
intptr_t SetWindowLongPtr(intptr_t hwnd, int32_t index, intptr_t value) { return SetWindowLongPtrW(hwnd, index, value); }
intptr_t SetWindowLong(intptr_t hwnd, int32_t index, intptr_t value) { return SetWindowLongPtrW(hwnd, index, value); }
intptr_t GetWindowLongPtrW(intptr_t hwnd, int32_t index) { (void)hwnd; (void)index; return 0; }
intptr_t GetWindowLongW(intptr_t hwnd, int32_t index) { return GetWindowLongPtrW(hwnd, index); }
intptr_t GetWindowLongPtr(intptr_t hwnd, int32_t index) { return GetWindowLongPtrW(hwnd, index); }
intptr_t GetWindowLong(intptr_t hwnd, int32_t index) { return GetWindowLongPtrW(hwnd, index); }

/* No window becomes active; there was none before. */
intptr_t SetActiveWindow(intptr_t hwnd) { (void)hwnd; return 0; }

/* A message to a native window nobody handles. */
intptr_t SendMessageW(intptr_t hwnd, int32_t msg, intptr_t wparam, intptr_t lparam) { (void)hwnd; (void)msg; (void)wparam; (void)lparam; return 0; }
intptr_t SendMessage(intptr_t hwnd, int32_t msg, intptr_t wparam, intptr_t lparam) { return SendMessageW(hwnd, msg, wparam, lparam); }
