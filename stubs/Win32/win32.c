/* Stand-in for the Windows calls of the runtime that Mono does not answer (win32.targets maps kernel32.dll and oleaut32.dll
   here; Mono's own map of kernel32 covers only the memory calls): kernel32's system locale as a Windows locale id, taken
   from the C library's locale environment, and a locale's default ANSI code page, as Windows gives them for the language
   of the locale; oleaut32's error object of the thread, which nothing sets here; msvcrt's wcslen, of Windows' 2-byte
   characters (Mono maps msvcrt to the C library, whose wcslen counts 4-byte ones; msvcrt's other calls, strlen, are
   found in the C library this one loads). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Languages by their ISO 639 code: Windows' primary language id and the ANSI code page Windows gives its locales. */
static const struct { const char *code; int32_t language; int32_t ansi; } languages[] = {
    {"ar", 0x01, 1256}, {"zh", 0x04, 936}, {"cs", 0x05, 1250}, {"da", 0x06, 1252}, {"de", 0x07, 1252},
    {"el", 0x08, 1253}, {"en", 0x09, 1252}, {"es", 0x0a, 1252}, {"fi", 0x0b, 1252}, {"fr", 0x0c, 1252},
    {"he", 0x0d, 1255}, {"hu", 0x0e, 1250}, {"is", 0x0f, 1252}, {"it", 0x10, 1252}, {"ja", 0x11, 932},
    {"ko", 0x12, 949}, {"nl", 0x13, 1252}, {"nb", 0x14, 1252}, {"no", 0x14, 1252}, {"pl", 0x15, 1250},
    {"pt", 0x16, 1252}, {"ro", 0x18, 1250}, {"ru", 0x19, 1251}, {"hr", 0x1a, 1250}, {"sk", 0x1b, 1250},
    {"sq", 0x1c, 1250}, {"sv", 0x1d, 1252}, {"th", 0x1e, 874}, {"tr", 0x1f, 1254}, {"id", 0x21, 1252},
    {"uk", 0x22, 1251}, {"be", 0x23, 1251}, {"sl", 0x24, 1250}, {"et", 0x25, 1257}, {"lv", 0x26, 1257},
    {"lt", 0x27, 1257}, {"vi", 0x2a, 1258}, {"bg", 0x02, 1251}, {"ca", 0x03, 1252},
};
#define LANGUAGES (sizeof languages / sizeof languages[0])
#define LOCALE_IDEFAULTANSICODEPAGE 0x1004

/* The locale id of the system's locale (LC_ALL, LC_CTYPE or LANG, as the C library reads them); en-US for "C" or none. */
int32_t GetSystemDefaultLCID(void)
{
    const char *names[] = { "LC_ALL", "LC_CTYPE", "LANG" };
    for (size_t n = 0; n < 3; n++) {
        const char *value = getenv(names[n]);
        if (!value || !*value)
            continue;
        for (size_t i = 0; i < LANGUAGES; i++)
            if (strncmp(value, languages[i].code, 2) == 0 && (value[2] == '_' || value[2] == '.' || value[2] == 0))
                return (1 << 10) | languages[i].language;
        break;
    }
    return 0x0409;
}

/* Only the default ANSI code page is known; it is written as text. Returns the characters written with the ending 0,
   or 0 when the item or the locale's language is not known or the buffer is too small. */
int32_t GetLocaleInfo(int32_t lcid, int32_t item, char *data, int32_t size)
{
    if ((item & 0xffff) != LOCALE_IDEFAULTANSICODEPAGE)
        return 0;
    for (size_t i = 0; i < LANGUAGES; i++)
        if (languages[i].language == (lcid & 0x3ff)) {
            char text[16];
            int32_t length = snprintf(text, sizeof text, "%d", languages[i].ansi) + 1;
            if (size == 0)
                return length;
            if (!data || size < length)
                return 0;
            memcpy(data, text, length);
            return length;
        }
    return 0;
}

/* No COM call on this thread has left an error object: S_FALSE with none. */
int32_t GetErrorInfo(int32_t reserved, void **info)
{
    (void)reserved;
    if (info)
        *info = NULL;
    return 1;
}

/* The characters before the first zero of a string of 2-byte (UTF-16) characters. */
int32_t wcslen(const uint16_t *text)
{
    const uint16_t *end = text;
    while (*end)
        end++;
    return (int32_t)(end - text);
}
