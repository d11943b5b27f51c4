/*
 * Stand-in for user32.dll, the Windows user interface library, which Mono lacks. LauncherV7
 * calls these two functions to drag its window by the background; they do nothing here, where
 * the window manager moves windows. Built into libuser32.so beside LauncherV7.exe, which is
 * where Mono looks for "user32.dll".
 */

int SendMessage(void *hWnd, int Msg, int wParam, int lParam)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}
