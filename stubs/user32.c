/* Stand-in for user32.dll, the Windows window manager, which Mono lacks on Linux.
 * It holds only the two calls gadgetClone's move button makes. ReleaseCapture reports success;
 * SendMessage starts no drag and returns at once, as when the button is let go where it was
 * pressed, so the parent stays where it is. Built as libuser32.so beside the assembly. */
#include <stdint.h>

int ReleaseCapture(void)
{
    return 1;
}

int SendMessage(intptr_t hWnd, int Msg, int wParam, int lParam)
{
    (void)hWnd; (void)Msg; (void)wParam; (void)lParam;
    return 0;
}
