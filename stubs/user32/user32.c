/* Stand-in for Windows' user32.dll under Mono (see README): the one call the add-in makes.
   There is no caret to hide outside Windows, so it only answers success. */
int HideCaret(void *hWnd)
{
    return 1;
}
