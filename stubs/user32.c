/* Stand-in for user32.dll under Mono, which has none: the two calls GoldForm makes to drag a
   borderless window by its title strip. They do nothing here, so the window stays where it is.
   Built into libuser32.so by src/SELLEZO.csproj off Windows; on Windows the real user32 is used. */
int ReleaseCapture(void) { return 1; }

void *SendMessage(void *hWnd, int msg, int wParam, int lParam) { return 0; }
