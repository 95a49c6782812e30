/*
 * Stand-in for kernel32 under Mono on Linux: the two profile-string calls that
 * src/Ini/IniFile.cs makes, on plain INI files ("[section]" lines, then
 * "key=value" lines). Built with gcc into libkernel32.so, which Mono finds
 * beside the calling assembly or on LD_LIBRARY_PATH.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The whole file as a string, or an empty one where the file is missing. */
static char *read_all(const char *path)
{
	FILE *f = fopen(path, "rb");
	long n = 0;
	char *text;

	if (f && fseek(f, 0, SEEK_END) == 0)
		n = ftell(f);
	text = calloc(n + 1, 1);
	if (f)
	{
		rewind(f);
		text[fread(text, 1, n, f)] = 0;
		fclose(f);
	}
	return text;
}

/* Narrows [*b, *e) to its text without the white space around it. */
static void trim(const char **b, const char **e)
{
	while (*e > *b && isspace((unsigned char)(*e)[-1]))
		(*e)--;
	while (*b < *e && isspace((unsigned char)**b))
		(*b)++;
}

static int same(const char *b, const char *e, const char *name)
{
	return (size_t)(e - b) == strlen(name) && strncasecmp(b, name, e - b) == 0;
}

/*
 * Looks for key under [section]. Sets *end just past the section's last line,
 * or to NULL where there is no such section. Where the key stands, sets
 * [*value, *value_end) to its value and returns 1.
 */
static int find(const char *text, const char *section, const char *key,
	const char **value, const char **value_end, const char **end)
{
	const char *line, *next, *b, *e, *eq;
	int in = 0;

	*end = NULL;
	for (line = text; *line; line = next)
	{
		next = strchr(line, '\n');
		next = next ? next + 1 : line + strlen(line);
		b = line;
		e = next;
		trim(&b, &e);
		if (b < e && *b == '[')
		{
			in = e[-1] == ']' && same(b + 1, e - 1, section);
			if (in)
				*end = next;
			continue;
		}
		if (!in || b == e)
			continue;
		*end = next;
		eq = memchr(b, '=', e - b);
		if (eq == NULL)
			continue;
		*value = eq + 1;
		*value_end = e;
		trim(value, value_end);
		e = eq;
		trim(&b, &e);
		if (same(b, e, key))
			return 1;
	}
	return 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *filePath)
{
	char *text = read_all(filePath);
	const char *value, *value_end, *end, *at;
	int found = find(text, section, key, &value, &value_end, &end);
	FILE *f = fopen(filePath, "wb");
	int written = f != NULL;

	if (found)
	{
		/* The key stands: only its value changes. */
		written = written && fprintf(f, "%.*s%s%s", (int)(value - text), text, val, value_end) >= 0;
	}
	else
	{
		/* The key goes at the end of its section, or with a new section at the end of the file. */
		at = end ? end : text + strlen(text);
		written = written && fprintf(f, "%.*s%s", (int)(at - text), text,
			at > text && at[-1] != '\n' ? "\n" : "") >= 0;
		if (written && end == NULL)
			written = fprintf(f, "[%s]\n", section) >= 0;
		written = written && fprintf(f, "%s=%s\n%s", key, val, at) >= 0;
	}
	if (f)
		written = fclose(f) == 0 && written;
	free(text);
	return written;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *retVal, int size, const char *filePath)
{
	char *text = read_all(filePath);
	const char *value, *value_end, *end;
	int n;

	if (!find(text, section, key, &value, &value_end, &end))
	{
		value = def;
		value_end = def + strlen(def);
	}
	n = value_end - value < size - 1 ? (int)(value_end - value) : size - 1;
	memcpy(retVal, value, n);
	retVal[n] = 0;
	free(text);
	return n;
}
