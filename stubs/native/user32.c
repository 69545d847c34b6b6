/* Stand-in for User32.dll's LoadCursorFromFile, which Demetra (TSSAdvancedUI.AdvancedCursors)
 * imports to load an animated wait cursor from a .cur/.ani file. There is no Windows cursor
 * loader here: every call answers "not loaded" (a null handle), so the caller's own fallback,
 * the standard wait cursor, is used. */
#include <stddef.h>

void *LoadCursorFromFile(const char *filename)
{
    (void)filename;
    return NULL;
}
