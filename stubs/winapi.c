/* Stand-in for the part of the Windows API that MediaEvravelStart calls under Mono.
 * kernel32: GetPrivateProfileString and WritePrivateProfileString read and write real INI files.
 * user32 and gdi32: the window manager is a host program and is not rebuilt here; the region and
 * window-style calls only answer success so that the launcher's code runs.
 * Mono reaches this library through the dllmap lines that the Makefile writes into MONO_CONFIG. */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 1024
#define MAX_LINE 1024

static void to_unix_path(const char *sPath, char *sOut, size_t nSize)
{
    size_t i;
    for (i = 0; sPath[i] != '\0' && i + 1 < nSize; i++)
        sOut[i] = sPath[i] == '\\' ? '/' : sPath[i];
    sOut[i] = '\0';
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = '\0';
    return s;
}

/* Reads the file into lines; returns the count, or -1 when it cannot be opened. */
static int read_lines(const char *sFile, char lines[][MAX_LINE])
{
    char sPath[4096];
    int n = 0;
    FILE *f;
    to_unix_path(sFile, sPath, sizeof sPath);
    f = fopen(sPath, "r");
    if (f == NULL)
        return -1;
    while (n < MAX_LINES && fgets(lines[n], MAX_LINE, f) != NULL)
    {
        lines[n][strcspn(lines[n], "\r\n")] = '\0';
        n++;
    }
    fclose(f);
    return n;
}

/* A line "[name]" gives 1 and copies name; any other line gives 0. */
static int section_name(const char *sLine, char *sName)
{
    char sCopy[MAX_LINE], *s = sCopy, *e;
    strcpy(sCopy, sLine);
    s = trim(s);
    if (*s != '[' || (e = strchr(s, ']')) == NULL)
        return 0;
    *e = '\0';
    strcpy(sName, trim(s + 1));
    return 1;
}

/* A line "key=value" whose key matches sKey gives 1 and copies the trimmed value. */
static int key_value(const char *sLine, const char *sKey, char *sValue)
{
    char sCopy[MAX_LINE], *eq;
    strcpy(sCopy, sLine);
    eq = strchr(sCopy, '=');
    if (eq == NULL)
        return 0;
    *eq = '\0';
    if (strcasecmp(trim(sCopy), sKey) != 0)
        return 0;
    strcpy(sValue, trim(eq + 1));
    return 1;
}

int GetPrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpDefault,
                            char *lpReturnedString, int nSize, const char *lpFileName)
{
    static char lines[MAX_LINES][MAX_LINE];
    char sName[MAX_LINE], sValue[MAX_LINE];
    const char *sResult = lpDefault != NULL ? lpDefault : "";
    int i, n, bIn = 0;

    n = read_lines(lpFileName, lines);
    for (i = 0; i < n; i++)
    {
        if (section_name(lines[i], sName))
            bIn = strcasecmp(sName, lpAppName) == 0;
        else if (bIn && key_value(lines[i], lpKeyName, sValue))
        {
            sResult = sValue;
            break;
        }
    }
    if (nSize <= 0)
        return 0;
    strncpy(lpReturnedString, sResult, nSize - 1);
    lpReturnedString[nSize - 1] = '\0';
    return (int)strlen(lpReturnedString);
}

int WritePrivateProfileString(const char *lpAppName, const char *lpKeyName, const char *lpString,
                              const char *lpFileName)
{
    static char lines[MAX_LINES + 2][MAX_LINE];
    char sName[MAX_LINE], sValue[MAX_LINE], sPath[4096];
    int i, n, bIn = 0, iSection = -1, iLast = -1, iKey = -1;
    FILE *f;

    n = read_lines(lpFileName, lines);
    if (n < 0)
        n = 0;
    for (i = 0; i < n; i++)
    {
        if (section_name(lines[i], sName))
        {
            bIn = strcasecmp(sName, lpAppName) == 0;
            if (bIn && iSection < 0)
                iSection = iLast = i;
        }
        else if (bIn)
        {
            if (key_value(lines[i], lpKeyName, sValue))
            {
                iKey = i;
                break;
            }
            if (trim(strcpy(sValue, lines[i]))[0] != '\0')
                iLast = i;
        }
    }

    if (iKey < 0 && iSection < 0)
    {
        snprintf(lines[n++], MAX_LINE, "[%s]", lpAppName);
        iKey = n++;
    }
    else if (iKey < 0)
    {
        iKey = iLast + 1;
        memmove(lines[iKey + 1], lines[iKey], (size_t)(n - iKey) * MAX_LINE);
        n++;
    }
    snprintf(lines[iKey], MAX_LINE, "%s=%s", lpKeyName, lpString);

    to_unix_path(lpFileName, sPath, sizeof sPath);
    f = fopen(sPath, "w");
    if (f == NULL)
        return 0;
    for (i = 0; i < n; i++)
        fprintf(f, "%s\n", lines[i]);
    return fclose(f) == 0;
}

/* user32 and gdi32: answers only. */
static int iNextRegion = 0;

int CreateRectRgn(int X1, int Y1, int X2, int Y2) { return ++iNextRegion; }
int CombineRgn(int hDestRgn, int hSrcRgn1, int hSrcRgn2, int nCombineMode) { return 2; }
int DeleteObject(int hObject) { return 1; }
int SetWindowRgn(int hWnd, int hRgn, int bRedraw) { return 1; }
int GetWindowLongA(void *hWnd, int nIndex) { return 0; }
int SetWindowLongA(void *hWnd, int nIndex, int dwNewLong) { return 0; }
int GetWindowLong(void *hWnd, int nIndex) { return 0; }
int SetWindowLong(void *hWnd, int nIndex, int dwNewLong) { return 0; }
int SetLayeredWindowAttributes(void *hWnd, int crKey, unsigned char bAlpha, int dwFlags) { return 1; }
int SetWindowPos(void *hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, unsigned int uFlags) { return 1; }
