/* Stand-in for Windows' kernel32 INI profile functions, which AutoUpdate.IniFiles calls through
 * [DllImport("kernel32")]: WritePrivateProfileString and GetPrivateProfileString on INI text files.
 * Built into libkernel32.so (see README). Sections and keys match without regard to case. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
    long value_start, value_end; /* the key's value, when found */
    long insert;                 /* after the section's last line, or -1 without the section */
} Place;

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    rewind(f);
    char *text = malloc(n + 1);
    text[fread(text, 1, n, f)] = 0;
    fclose(f);
    return text;
}

static const char *skip_blanks(const char *s, const char *end)
{
    while (s < end && (*s == ' ' || *s == '\t'))
        s++;
    return s;
}

static const char *trim_end(const char *s, const char *end)
{
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r'))
        end--;
    return end;
}

static int matches(const char *s, const char *end, const char *name)
{
    s = skip_blanks(s, end);
    end = trim_end(s, end);
    return (size_t)(end - s) == strlen(name) && strncasecmp(s, name, end - s) == 0;
}

/* Finds section/key in text: returns 1 with the value's place, else 0 with where a key would go. */
static int find(const char *text, const char *section, const char *key, Place *place)
{
    int in_section = 0;
    place->insert = -1;
    for (const char *line = text; *line;)
    {
        const char *end = strchr(line, '\n');
        const char *next = end ? end + 1 : line + strlen(line);
        if (!end)
            end = next;
        const char *s = skip_blanks(line, end);
        if (s < end && *s == '[')
        {
            const char *close = memchr(s, ']', end - s);
            in_section = close && matches(s + 1, close, section);
            if (in_section)
                place->insert = next - text;
        }
        else if (in_section)
        {
            const char *eq = memchr(s, '=', end - s);
            if (eq && matches(s, eq, key))
            {
                const char *value = skip_blanks(eq + 1, end);
                place->value_start = value - text;
                place->value_end = trim_end(value, end) - text;
                return 1;
            }
            if (trim_end(s, end) > s)
                place->insert = next - text;
        }
        line = next;
    }
    return 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *text = read_all(path);
    if (!text)
        text = calloc(1, 1);
    Place place;
    int found = find(text, section, key, &place);
    long head = found ? place.value_start : place.insert >= 0 ? place.insert : (long)strlen(text);
    long tail = found ? place.value_end : head;
    FILE *f = fopen(path, "wb");
    if (!f)
    {
        free(text);
        return 0;
    }
    fwrite(text, 1, head, f);
    if (found)
        fputs(val, f);
    else
    {
        if (head > 0 && text[head - 1] != '\n')
            fputs("\r\n", f);
        if (place.insert < 0)
            fprintf(f, "[%s]\r\n", section);
        fprintf(f, "%s=%s\r\n", key, val);
    }
    fputs(text + tail, f);
    fclose(f);
    free(text);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *text = read_all(path);
    const char *value = def ? def : "";
    size_t n = strlen(value);
    Place place;
    if (text && find(text, section, key, &place))
    {
        value = text + place.value_start;
        n = place.value_end - place.value_start;
    }
    if (size > 0)
    {
        if (n > (size_t)size - 1)
            n = size - 1;
        memcpy(ret, value, n);
        ret[n] = 0;
    }
    free(text);
    return size > 0 ? (int)n : 0;
}
