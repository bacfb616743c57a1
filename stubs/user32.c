/* Stand-in for user32.dll under Mono: there is no console window to hide. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    return 0;
}
