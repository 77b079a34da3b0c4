/* Stand-in for the registry functions of advapi32.dll that the Helpers declare (RebootRequired,
 * X64RegOps/RegistryInterop), built into libadvapi32.so for Mono on Linux.
 * Keys and values live in the same file store that Mono's Microsoft.Win32.Registry uses, so both
 * views agree: a folder per key (names lower-cased), values in values.xml, HKEY_CURRENT_USER under
 * ~/.mono/registry/CurrentUser, the other hives under $MONO_REGISTRY_PATH/<Hive> (default
 * /etc/mono/registry), volatile keys under <store>/volatile-keys/<Hive>/..., dropped after a
 * reboot the way Mono drops them (<store>/last-btime against btime in /proc/stat). */
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

typedef uint16_t WCHAR;

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_CHILD_MUST_BE_VOLATILE 1021

#define REG_OPTION_VOLATILE 1
#define REG_CREATED_NEW_KEY 1
#define REG_OPENED_EXISTING_KEY 2

#define KEY_MAGIC 0x4b455931u

static const char *hive_names[] = { "ClassesRoot", "CurrentUser", "LocalMachine", "Users",
                                    "PerformanceData", "CurrentConfig", "DynData" };

struct key { uint32_t magic; int hive; char path[]; }; /* path: lower-case, '/'-separated */

/* ---------- text helpers ---------- */

static char *wide_to_utf8(const WCHAR *w, int lower)
{
    size_t n = 0, i = 0;
    char *s;
    if (w == NULL) return strdup("");
    while (w[n]) n++;
    s = malloc(n * 3 + 1);
    for (size_t k = 0; k < n; k++) {
        uint32_t c = w[k];
        if (c >= 0xD800 && c < 0xDC00 && k + 1 < n && w[k + 1] >= 0xDC00 && w[k + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++k] - 0xDC00);
        if (lower && c >= 'A' && c <= 'Z') c += 32;
        if (c < 0x80) s[i++] = (char)c;
        else if (c < 0x800) { s[i++] = 0xC0 | (c >> 6); s[i++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { s[i++] = 0xE0 | (c >> 12); s[i++] = 0x80 | ((c >> 6) & 0x3F); s[i++] = 0x80 | (c & 0x3F); }
        else { s[i++] = 0xF0 | (c >> 18); s[i++] = 0x80 | ((c >> 12) & 0x3F); s[i++] = 0x80 | ((c >> 6) & 0x3F); s[i++] = 0x80 | (c & 0x3F); }
    }
    s[i] = 0;
    return s;
}

/* UTF-8 to UTF-16 code units; returns the number of units written (out may be NULL to count). */
static size_t utf8_to_wide(const char *s, size_t len, WCHAR *out)
{
    size_t n = 0;
    for (size_t i = 0; i < len;) {
        unsigned char b = (unsigned char)s[i];
        uint32_t c; int extra;
        if (b < 0x80) { c = b; extra = 0; }
        else if ((b & 0xE0) == 0xC0) { c = b & 0x1F; extra = 1; }
        else if ((b & 0xF0) == 0xE0) { c = b & 0x0F; extra = 2; }
        else { c = b & 0x07; extra = 3; }
        i++;
        while (extra-- > 0 && i < len) c = (c << 6) | ((unsigned char)s[i++] & 0x3F);
        if (c >= 0x10000) {
            if (out) { out[n] = 0xD800 + ((c - 0x10000) >> 10); out[n + 1] = 0xDC00 + ((c - 0x10000) & 0x3FF); }
            n += 2;
        } else {
            if (out) out[n] = (WCHAR)c;
            n++;
        }
    }
    return n;
}

/* Decodes the XML entities Mono's SecurityElement writes; returns a new string. */
static char *xml_decode(const char *s, size_t len)
{
    char *d = malloc(len + 1);
    size_t n = 0;
    for (size_t i = 0; i < len; i++) {
        if (s[i] == '&') {
            const char *e = memchr(s + i, ';', len - i);
            if (e) {
                size_t el = e - (s + i) + 1;
                if (el == 4 && !strncmp(s + i, "&lt;", 4)) { d[n++] = '<'; i += 3; continue; }
                if (el == 4 && !strncmp(s + i, "&gt;", 4)) { d[n++] = '>'; i += 3; continue; }
                if (el == 5 && !strncmp(s + i, "&amp;", 5)) { d[n++] = '&'; i += 4; continue; }
                if (el == 6 && !strncmp(s + i, "&quot;", 6)) { d[n++] = '"'; i += 5; continue; }
                if (el == 6 && !strncmp(s + i, "&apos;", 6)) { d[n++] = '\''; i += 5; continue; }
            }
        }
        d[n++] = s[i];
    }
    d[n] = 0;
    return d;
}

/* ---------- the store ---------- */

static void store_dir(int hive, char *buf, size_t size)
{
    const char *env = getenv("MONO_REGISTRY_PATH");
    if (hive == 1) snprintf(buf, size, "%s/.mono/registry", getenv("HOME") ? getenv("HOME") : "");
    else snprintf(buf, size, "%s", env ? env : "/etc/mono/registry");
}

static void key_dirs(int hive, const char *path, char *normal, char *vol)
{
    char store[4096];
    store_dir(hive, store, sizeof store);
    snprintf(normal, 4096, "%s/%s%s%s", store, hive_names[hive], *path ? "/" : "", path);
    snprintf(vol, 4096, "%s/volatile-keys/%s%s%s", store, hive_names[hive], *path ? "/" : "", path);
}

static int is_dir(const char *p)
{
    struct stat st;
    return stat(p, &st) == 0 && S_ISDIR(st.st_mode);
}

static int mkdirs(const char *p)
{
    char tmp[4096];
    snprintf(tmp, sizeof tmp, "%s", p);
    for (char *c = tmp + 1; *c; c++)
        if (*c == '/') { *c = 0; mkdir(tmp, 0755); *c = '/'; }
    return mkdir(tmp, 0755) == 0 || errno == EEXIST ? 0 : -1;
}

static void remove_tree(const char *p)
{
    DIR *d = opendir(p);
    struct dirent *e;
    char sub[4096];
    if (d == NULL) { unlink(p); return; }
    while ((e = readdir(d)) != NULL) {
        if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, "..")) continue;
        snprintf(sub, sizeof sub, "%s/%s", p, e->d_name);
        remove_tree(sub);
    }
    closedir(d);
    rmdir(p);
}

static long long read_btime(const char *file, const char *prefix)
{
    FILE *f = fopen(file, "r");
    char line[256];
    long long v = -1;
    if (f == NULL) return -1;
    while (fgets(line, sizeof line, f))
        if (!strncmp(line, prefix, strlen(prefix))) { v = atoll(line + strlen(prefix)); break; }
    fclose(f);
    return v;
}

/* Mono drops the volatile keys of a store when the boot time differs from the one it saved. */
static void clean_volatile(const char *store)
{
    char file[4096], vol[4096];
    long long boot = read_btime("/proc/stat", "btime"), saved;
    FILE *f;
    if (!is_dir(store)) return;
    snprintf(file, sizeof file, "%s/last-btime", store);
    snprintf(vol, sizeof vol, "%s/volatile-keys", store);
    saved = read_btime(file, "");
    if (is_dir(vol) && (boot < 0 || saved < 0 || saved != boot)) remove_tree(vol);
    if ((f = fopen(file, "w")) != NULL) { fprintf(f, "%lld\n", boot); fclose(f); }
}

static void prepare(int hive)
{
    static int done[2];
    char store[4096];
    if (done[hive == 1]) return;
    done[hive == 1] = 1;
    store_dir(hive, store, sizeof store);
    clean_volatile(store);
}

/* ---------- handles ---------- */

static int predefined(void *h)
{
    uintptr_t v = (uintptr_t)h;
    uint32_t lo = (uint32_t)v, hi = (uint32_t)(v >> 32);
    /* The hive may come as a 32-bit enum, so the upper half is not trusted, except for 0x80000000, the one
       value a heap handle could share. */
    if ((lo > 0x80000000u && lo <= 0x80000006u) || (lo == 0x80000000u && (hi == 0 || hi == 0xFFFFFFFFu)))
        return (int)(lo - 0x80000000u);
    return -1;
}

/* Resolves hKey + sub key into hive and path; returns 0 or an error code. */
static int resolve(void *h, const char *sub, int *hive, char **path)
{
    const char *base;
    size_t n;
    char *p;
    int pre = predefined(h);
    if (pre >= 0) { *hive = pre; base = ""; }
    else if (h != NULL && ((struct key *)h)->magic == KEY_MAGIC) { *hive = ((struct key *)h)->hive; base = ((struct key *)h)->path; }
    else return ERROR_INVALID_HANDLE;
    n = strlen(base) + strlen(sub) + 2;
    p = malloc(n);
    snprintf(p, n, "%s%s%s", base, *base && *sub ? "/" : "", sub);
    for (char *c = p; *c; c++) {
        if (*c == '\\') *c = '/';
        else if (*c >= 'A' && *c <= 'Z') *c += 32;
    }
    n = strlen(p);
    while (n > 0 && p[n - 1] == '/') p[--n] = 0;
    *path = p;
    prepare(*hive);
    return 0;
}

static int key_exists(int hive, const char *path)
{
    char normal[4096], vol[4096];
    if (!*path) return 1;
    key_dirs(hive, path, normal, vol);
    return is_dir(normal) || is_dir(vol);
}

static void *new_handle(int hive, const char *path)
{
    struct key *k = malloc(sizeof *k + strlen(path) + 1);
    k->magic = KEY_MAGIC;
    k->hive = hive;
    strcpy(k->path, path);
    return k;
}

/* Sorted union of the sub key folders of the normal and the volatile folder of a key. */
static int subkeys(int hive, const char *path, char ***names)
{
    char dirs[2][4096], full[8192];
    char **list = NULL;
    int n = 0;
    key_dirs(hive, path, dirs[0], dirs[1]);
    for (int i = 0; i < 2; i++) {
        DIR *d = opendir(dirs[i]);
        struct dirent *e;
        if (d == NULL) continue;
        while ((e = readdir(d)) != NULL) {
            int dup = 0;
            if (e->d_name[0] == '.' && (!e->d_name[1] || (e->d_name[1] == '.' && !e->d_name[2]))) continue;
            snprintf(full, sizeof full, "%s/%s", dirs[i], e->d_name);
            if (!is_dir(full)) continue;
            for (int j = 0; j < n; j++) dup |= !strcmp(list[j], e->d_name);
            if (dup) continue;
            list = realloc(list, sizeof *list * (n + 1));
            list[n++] = strdup(e->d_name);
        }
        closedir(d);
    }
    for (int i = 1; i < n; i++)
        for (int j = i; j > 0 && strcmp(list[j - 1], list[j]) > 0; j--) { char *t = list[j]; list[j] = list[j - 1]; list[j - 1] = t; }
    *names = list;
    return n;
}

static void free_names(char **names, int n)
{
    for (int i = 0; i < n; i++) free(names[i]);
    free(names);
}

/* ---------- values.xml ---------- */

struct value {
    const char *start, *end;  /* the whole <value .../> or <value ...>...</value> element */
    char *name, *type;
    const char *body; size_t body_len;
};

static char *read_all(const char *file)
{
    FILE *f = fopen(file, "rb");
    long n;
    char *s;
    if (f == NULL) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    s = malloc(n + 1);
    n = (long)fread(s, 1, n, f);
    s[n] = 0;
    fclose(f);
    return s;
}

static char *attribute(const char *tag, const char *tag_end, const char *attr)
{
    size_t al = strlen(attr);
    for (const char *p = tag; p + al + 2 < tag_end; p++)
        if ((p[-1] == ' ' || p[-1] == '\n' || p[-1] == '\t' || p[-1] == '\r') && !strncmp(p, attr, al) && p[al] == '=' && p[al + 1] == '"') {
            const char *v = p + al + 2, *q = memchr(v, '"', tag_end - v);
            if (q) return xml_decode(v, q - v);
        }
    return NULL;
}

/* Finds the next <value> element from *pos; returns 0 when there is none. */
static int next_value(const char **pos, struct value *v)
{
    const char *s = *pos, *gt;
    while ((s = strstr(s, "<value")) != NULL && s[6] != ' ' && s[6] != '\n' && s[6] != '\t' && s[6] != '\r' && s[6] != '/' && s[6] != '>') s += 6;
    if (s == NULL || (gt = strchr(s, '>')) == NULL) return 0;
    v->start = s;
    v->name = attribute(s + 6, gt, "name");
    v->type = attribute(s + 6, gt, "type");
    if (v->name == NULL) v->name = strdup("");
    if (v->type == NULL) v->type = strdup("");
    if (gt[-1] == '/') { v->body = gt; v->body_len = 0; v->end = gt + 1; }
    else {
        const char *close = strstr(gt, "</value>");
        if (close == NULL) close = gt + strlen(gt);
        v->body = gt + 1;
        v->body_len = close - v->body;
        v->end = *close ? close + 8 : close;
    }
    *pos = v->end;
    return 1;
}

static void free_value(struct value *v) { free(v->name); free(v->type); }

static const char *values_file(int hive, const char *path, char *file)
{
    char normal[4096], vol[4096];
    key_dirs(hive, path, normal, vol);
    snprintf(file, 4200, "%s/values.xml", is_dir(normal) ? normal : vol);
    return file;
}

static int b64(int c)
{
    if (c >= 'A' && c <= 'Z') return c - 'A';
    if (c >= 'a' && c <= 'z') return c - 'a' + 26;
    if (c >= '0' && c <= '9') return c - '0' + 52;
    if (c == '+') return 62;
    if (c == '/') return 63;
    return -1;
}

/* Converts a value to its Win32 type and bytes (strings as UTF-16 with terminators). */
static uint8_t *value_data(const struct value *v, uint32_t *type, uint32_t *size)
{
    char *text = xml_decode(v->body, v->body_len);
    uint8_t *data;
    size_t n;
    if (!strcmp(v->type, "int") || !strcmp(v->type, "qword")) {
        int q = !strcmp(v->type, "qword");
        long long x = atoll(text);
        *type = q ? 11 : 4;
        *size = q ? 8 : 4;
        data = malloc(8);
        memcpy(data, &x, *size);  /* little endian */
    } else if (!strcmp(v->type, "bytearray")) {
        int acc = 0, bits = 0;
        data = malloc(strlen(text) + 1);
        n = 0;
        for (char *c = text; *c; c++) {
            int d = b64((unsigned char)*c);
            if (d < 0) continue;
            acc = (acc << 6) | d; bits += 6;
            if (bits >= 8) { bits -= 8; data[n++] = (uint8_t)(acc >> bits); }
        }
        *type = 3;
        *size = (uint32_t)n;
    } else if (!strcmp(v->type, "string-array")) {
        const char *p = v->body, *end = v->body + v->body_len;
        WCHAR *w = malloc((v->body_len + 1) * sizeof(WCHAR));
        n = 0;
        while ((p = strstr(p, "<string")) != NULL && p < end) {
            const char *gt = strchr(p, '>'), *close;
            if (gt[-1] == '/') { w[n++] = 0; p = gt + 1; continue; }
            close = strstr(gt, "</string>");
            char *item = xml_decode(gt + 1, close - gt - 1);
            n += utf8_to_wide(item, strlen(item), w + n);
            w[n++] = 0;
            free(item);
            p = close + 9;
        }
        w[n++] = 0;
        *type = 7;
        *size = (uint32_t)(n * sizeof(WCHAR));
        data = (uint8_t *)w;
    } else {
        size_t len = strlen(text);
        WCHAR *w = malloc((len + 1) * sizeof(WCHAR));
        n = utf8_to_wide(text, len, w);
        w[n++] = 0;
        *type = !strcmp(v->type, "expand") ? 2 : 1;
        *size = (uint32_t)(n * sizeof(WCHAR));
        data = (uint8_t *)w;
    }
    free(text);
    return data;
}

static struct key *open_existing(void *h, const char *sub, int *err)
{
    int hive;
    char *path;
    struct key *k;
    *err = resolve(h, sub, &hive, &path);
    if (*err) return NULL;
    if (!key_exists(hive, path)) { free(path); *err = ERROR_FILE_NOT_FOUND; return NULL; }
    k = new_handle(hive, path);
    free(path);
    return k;
}

/* ---------- exported functions ---------- */

int32_t RegOpenKeyExW(void *hKey, const WCHAR *lpSubKey, uint32_t ulOptions, int32_t samDesired, void **phkResult)
{
    char *sub = wide_to_utf8(lpSubKey, 1);
    int err;
    struct key *k = open_existing(hKey, sub, &err);
    free(sub);
    *phkResult = k;
    return err;
}

int32_t RegCreateKeyExA(void *hKey, const char *lpSubKey, uint32_t Reserved, const char *lpClass, uint32_t dwOptions,
                        uint32_t samDesired, void *lpSecurityAttributes, void **phkResult, uint32_t *lpdwDisposition)
{
    int hive, err;
    char *path, normal[4096], vol[4096], store[4096], btime[4200];
    *phkResult = NULL;
    if ((err = resolve(hKey, lpSubKey ? lpSubKey : "", &hive, &path))) return err;
    if (key_exists(hive, path)) {
        if (lpdwDisposition) *lpdwDisposition = REG_OPENED_EXISTING_KEY;
    } else {
        /* A key below a volatile key must be volatile too. */
        char *parent = strdup(path), *slash;
        while ((slash = strrchr(parent, '/')) != NULL) {
            *slash = 0;
            if (key_exists(hive, parent)) break;
        }
        if (slash == NULL) *parent = 0;
        key_dirs(hive, parent, normal, vol);
        if (*parent && !is_dir(normal) && !(dwOptions & REG_OPTION_VOLATILE)) { free(parent); free(path); return ERROR_CHILD_MUST_BE_VOLATILE; }
        free(parent);
        key_dirs(hive, path, normal, vol);
        if (dwOptions & REG_OPTION_VOLATILE) {
            store_dir(hive, store, sizeof store);
            snprintf(btime, sizeof btime, "%s/last-btime", store);
            mkdirs(store);
            if (access(btime, F_OK) != 0) clean_volatile(store);
        }
        if (mkdirs(dwOptions & REG_OPTION_VOLATILE ? vol : normal) != 0) { free(path); return ERROR_ACCESS_DENIED; }
        if (lpdwDisposition) *lpdwDisposition = REG_CREATED_NEW_KEY;
    }
    *phkResult = new_handle(hive, path);
    free(path);
    return ERROR_SUCCESS;
}

int32_t RegCloseKey(void *hKey)
{
    if (predefined(hKey) >= 0) return ERROR_SUCCESS;
    if (hKey == NULL || ((struct key *)hKey)->magic != KEY_MAGIC) return ERROR_INVALID_HANDLE;
    ((struct key *)hKey)->magic = 0;
    free(hKey);
    return ERROR_SUCCESS;
}

/* Reads the values.xml of the key behind hKey; its path is left in file. */
static int32_t read_values(void *hKey, char *file, char **xml)
{
    int hive, err;
    char *path;
    if ((err = resolve(hKey, "", &hive, &path))) return err;
    if (!key_exists(hive, path)) { free(path); return ERROR_FILE_NOT_FOUND; }
    *xml = read_all(values_file(hive, path, file));
    free(path);
    return *xml == NULL ? ERROR_FILE_NOT_FOUND : ERROR_SUCCESS;
}

/* Reads the key's values and finds the one named lpValueName; on success v and *xml stay for the caller to free. */
static int32_t find_value(void *hKey, const WCHAR *lpValueName, char *file, char **xml, struct value *v)
{
    char *name;
    const char *pos;
    int32_t result = read_values(hKey, file, xml);
    if (result) return result;
    result = ERROR_FILE_NOT_FOUND;
    name = wide_to_utf8(lpValueName, 0);
    pos = *xml;
    while (result == ERROR_FILE_NOT_FOUND && next_value(&pos, v)) {
        if (!strcasecmp(v->name, name)) result = ERROR_SUCCESS;
        else free_value(v);
    }
    free(name);
    if (result) free(*xml);
    return result;
}

int32_t RegQueryValueExW(void *hKey, const WCHAR *lpValueName, void *lpReserved, uint32_t *lpType, uint8_t *lpData, uint32_t *lpcbData)
{
    char file[4200], *xml;
    struct value v;
    uint32_t type, size;
    uint8_t *data;
    int32_t result = find_value(hKey, lpValueName, file, &xml, &v);
    if (result) return result;
    data = value_data(&v, &type, &size);
    if (lpType) *lpType = type;
    if (lpData != NULL && lpcbData != NULL && *lpcbData < size) result = ERROR_MORE_DATA;
    else if (lpData != NULL) memcpy(lpData, data, size);
    if (lpcbData) *lpcbData = size;
    free(data);
    free_value(&v);
    free(xml);
    return result;
}

int32_t RegEnumKeyExW(void *hKey, uint32_t dwIndex, WCHAR *lpName, uint32_t *lpcchName, void *lpReserved,
                      WCHAR *lpClass, uint32_t *lpcchClass, int64_t *lpftLastWriteTime)
{
    int hive, err, n;
    char *path, **names;
    size_t len;
    if ((err = resolve(hKey, "", &hive, &path))) return err;
    n = subkeys(hive, path, &names);
    if ((int)dwIndex >= n) err = ERROR_NO_MORE_ITEMS;
    else if ((len = utf8_to_wide(names[dwIndex], strlen(names[dwIndex]), NULL)) + 1 > *lpcchName) err = ERROR_MORE_DATA;
    else {
        char normal[4096], vol[4096], *sub = malloc(strlen(path) + strlen(names[dwIndex]) + 2);
        struct stat st;
        sprintf(sub, "%s%s%s", path, *path ? "/" : "", names[dwIndex]);
        key_dirs(hive, sub, normal, vol);
        utf8_to_wide(names[dwIndex], strlen(names[dwIndex]), lpName);
        lpName[len] = 0;
        *lpcchName = (uint32_t)len;
        if (lpcchClass) { if (lpClass && *lpcchClass) lpClass[0] = 0; *lpcchClass = 0; }
        if (lpftLastWriteTime)  /* FILETIME: 100 ns since 1601 */
            *lpftLastWriteTime = (stat(normal, &st) == 0 || stat(vol, &st) == 0) ? ((int64_t)st.st_mtime + 11644473600LL) * 10000000LL : 0;
        free(sub);
    }
    free_names(names, n);
    free(path);
    return err;
}

int32_t RegQueryInfoKeyW(void *hKey, WCHAR *lpClass, uint32_t *lpcchClass, void *lpReserved, uint32_t *lpcSubKeys,
                         uint32_t *lpcbMaxSubKeyLen, uint32_t *lpcbMaxClassLen, uint32_t *lpcValues,
                         uint32_t *lpcbMaxValueNameLen, uint32_t *lpcbMaxValueLen, uint32_t *lpcbSecurityDescriptor,
                         int64_t *lpftLastWriteTime)
{
    int hive, err, n;
    char *path, **names, file[4200], *xml;
    uint32_t values = 0, max_name = 0, max_data = 0, max_sub = 0;
    if ((err = resolve(hKey, "", &hive, &path))) return err;
    if (!key_exists(hive, path)) { free(path); return ERROR_FILE_NOT_FOUND; }
    n = subkeys(hive, path, &names);
    for (int i = 0; i < n; i++) {
        uint32_t l = (uint32_t)utf8_to_wide(names[i], strlen(names[i]), NULL);
        if (l > max_sub) max_sub = l;
    }
    free_names(names, n);
    if ((xml = read_all(values_file(hive, path, file))) != NULL) {
        const char *pos = xml;
        struct value v;
        while (next_value(&pos, &v)) {
            uint32_t type, size, l = (uint32_t)utf8_to_wide(v.name, strlen(v.name), NULL);
            free(value_data(&v, &type, &size));
            values++;
            if (l > max_name) max_name = l;
            if (size > max_data) max_data = size;
            free_value(&v);
        }
        free(xml);
    }
    free(path);
    if (lpcchClass) *lpcchClass = 0;
    if (lpcSubKeys) *lpcSubKeys = (uint32_t)n;
    if (lpcbMaxSubKeyLen) *lpcbMaxSubKeyLen = max_sub;
    if (lpcbMaxClassLen) *lpcbMaxClassLen = 0;
    if (lpcValues) *lpcValues = values;
    if (lpcbMaxValueNameLen) *lpcbMaxValueNameLen = max_name;
    if (lpcbMaxValueLen) *lpcbMaxValueLen = max_data;
    if (lpcbSecurityDescriptor) *lpcbSecurityDescriptor = 0;
    if (lpftLastWriteTime) *lpftLastWriteTime = 0;
    return ERROR_SUCCESS;
}

int32_t RegDeleteKeyExW(void *hKey, const WCHAR *lpSubKey, uint32_t samDesired, void *Reserved)
{
    int hive, err, n;
    char *sub = wide_to_utf8(lpSubKey, 1), *path, **names, normal[4096], vol[4096];
    err = resolve(hKey, sub, &hive, &path);
    free(sub);
    if (err) return err;
    if (!*path || !key_exists(hive, path)) { free(path); return ERROR_FILE_NOT_FOUND; }
    n = subkeys(hive, path, &names);
    free_names(names, n);
    if (n > 0) { free(path); return ERROR_ACCESS_DENIED; }
    key_dirs(hive, path, normal, vol);
    remove_tree(normal);
    remove_tree(vol);
    free(path);
    return ERROR_SUCCESS;
}

int32_t RegDeleteTreeW(void *hKey, const WCHAR *lpSubKey)
{
    int hive, err, n;
    char *sub = wide_to_utf8(lpSubKey, 1), *path, **names, normal[4096], vol[4096], child[8192];
    err = resolve(hKey, sub, &hive, &path);
    free(sub);
    if (err) return err;
    if (!key_exists(hive, path)) { free(path); return ERROR_FILE_NOT_FOUND; }
    key_dirs(hive, path, normal, vol);
    if (lpSubKey != NULL && *lpSubKey && *path) {
        remove_tree(normal);
        remove_tree(vol);
    } else {  /* no sub key: empty the key itself */
        n = subkeys(hive, path, &names);
        for (int i = 0; i < n; i++) {
            snprintf(child, sizeof child, "%s/%s", normal, names[i]); remove_tree(child);
            snprintf(child, sizeof child, "%s/%s", vol, names[i]); remove_tree(child);
        }
        free_names(names, n);
        snprintf(child, sizeof child, "%s/values.xml", normal); unlink(child);
        snprintf(child, sizeof child, "%s/values.xml", vol); unlink(child);
    }
    free(path);
    return ERROR_SUCCESS;
}

int32_t RegDeleteValueW(void *hKey, const WCHAR *lpValueName)
{
    char file[4200], *xml;
    struct value v;
    FILE *f;
    int32_t result = find_value(hKey, lpValueName, file, &xml, &v);
    if (result) return result;
    f = fopen(file, "wb");
    if (f == NULL) result = ERROR_ACCESS_DENIED;
    else {
        fwrite(xml, 1, v.start - xml, f);
        fputs(v.end + (*v.end == '\n'), f);
        fclose(f);
    }
    free_value(&v);
    free(xml);
    return result;
}

/* There is no registry reflection here; the calls only check the handle. */
int32_t RegEnableReflectionKey(void *hBase)
{
    return predefined(hBase) >= 0 || (hBase != NULL && ((struct key *)hBase)->magic == KEY_MAGIC) ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

int32_t RegDisableReflectionKey(void *hBase)
{
    return RegEnableReflectionKey(hBase);
}
