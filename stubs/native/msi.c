/*
 * Stand-in for msi.dll (the Windows Installer C API) on Linux, built to libmsi.so by Native.targets.
 * It keeps a store of installed products and their patches as plain files in the folder named by the
 * environment variable MSI_STANDIN_STORE:
 *   <store>/<ProductCode>.product  one "Name=Value" line per product property (VersionString=3.3.1.0,
 *                                  InstalledProductName=..., ...), plus one "Patch=<PatchCode>" line
 *                                  per applied patch
 *   <store>/transaction/           copies of the product files taken by MsiBeginTransaction, put back
 *                                  by MsiEndTransaction(rollback), dropped by MsiEndTransaction(commit)
 * A stand-in patch package (.msp) is a plain file with the lines "PatchCode=<GUID>",
 * "TargetProductCodes=<GUID>;<GUID>..." and optionally "RebootRequired=1".
 * A stand-in product package (.msi) is a database file of the automation stand-in
 * (stubs/WindowsInstaller); MsiInstallProductW reads ProductCode, ProductVersion and ProductName
 * from its [Property] table.
 * DllGetVersion reports the installer version in MSI_STANDIN_VERSION ("major.minor.build"; default 5.0.7601).
 * Strings come in as UTF-16 (CharSet.Unicode); Windows path separators '\' are taken as '/'.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <dirent.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>

typedef unsigned short wchar16;

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_INSTALL_SERVICE_FAILURE 1601
#define ERROR_INSTALL_FAILURE 1603
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INVALID_HANDLE_STATE 1609
#define ERROR_INSTALL_ALREADY_RUNNING 1618
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define ERROR_INSTALL_PACKAGE_INVALID 1620
#define ERROR_INSTALL_LOG_FAILURE 1622
#define ERROR_PATCH_PACKAGE_OPEN_FAILED 1635
#define ERROR_PATCH_PACKAGE_INVALID 1636
#define ERROR_PATCH_TARGET_NOT_FOUND 1642
#define ERROR_UNKNOWN_PATCH 1647
#define ERROR_SUCCESS_REBOOT_REQUIRED 3010
#define E_INVALIDARG 0x80070057u

#define INSTALLSTATE_ABSENT 2
#define INSTALLLOGMODE_VERBOSE (1u << 12)
#define INSTALLLOGATTRIBUTES_APPEND 1u

static char log_path[4096];
static unsigned log_mode;
static int ui_level = 5; /* INSTALLUILEVEL_FULL */
static void *ui_window;
static int own_transaction;

/* UTF-16 -> UTF-8 (malloc'ed); '\' becomes '/' when path is set. */
static char *narrow(const wchar16 *s, int path)
{
  size_t n = 0, i = 0;
  char *r, *p;
  if (s == NULL) return NULL;
  while (s[n]) n++;
  r = p = malloc(n * 3 + 1);
  for (; i < n; i++)
  {
    unsigned c = s[i];
    if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
    if (path && c == '\\') c = '/';
    if (c < 0x80) *p++ = (char)c;
    else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
    else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
  }
  *p = 0;
  return r;
}

/* UTF-8 -> UTF-16 into buf (cap units incl. terminator); returns the UTF-16 length needed. */
static size_t widen(const char *s, wchar16 *buf, size_t cap)
{
  size_t n = 0;
  const unsigned char *p = (const unsigned char *)s;
  while (*p)
  {
    unsigned c = *p++;
    if (c >= 0xF0) { c = ((c & 7) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
    else if (c >= 0xE0) { c = ((c & 15) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
    else if (c >= 0xC0) { c = ((c & 31) << 6) | (p[0] & 0x3F); p += 1; }
    if (c >= 0x10000)
    {
      if (n + 2 < cap) { buf[n] = 0xD800 + ((c - 0x10000) >> 10); buf[n + 1] = 0xDC00 + ((c - 0x10000) & 0x3FF); }
      n += 2;
    }
    else { if (n + 1 < cap) buf[n] = c; n++; }
  }
  if (cap) buf[n < cap ? n : cap - 1] = 0;
  return n;
}

static void log_line(const char *fmt, const char *a, const char *b, unsigned code)
{
  FILE *f;
  time_t t = time(NULL);
  char stamp[32];
  if (!log_path[0] || !log_mode) return;
  if ((f = fopen(log_path, "a")) == NULL) return;
  strftime(stamp, sizeof stamp, "%H:%M:%S", localtime(&t));
  fprintf(f, "MSI (s) (%d) [%s]: ", (int)getpid(), stamp);
  fprintf(f, fmt, a ? a : "", b ? b : "", code);
  fputc('\n', f);
  fclose(f);
}

static const char *store_dir(void)
{
  const char *s = getenv("MSI_STANDIN_STORE");
  return s && *s ? s : NULL;
}

/* A product or patch code is a braced GUID: {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}. */
static int is_guid(const char *g)
{
  int i;
  if (g == NULL || strlen(g) != 38 || g[0] != '{' || g[37] != '}') return 0;
  for (i = 1; i < 37; i++)
    if ((i == 9 || i == 14 || i == 19 || i == 24) ? g[i] != '-' : !isxdigit((unsigned char)g[i])) return 0;
  return 1;
}

static void product_file(char *out, size_t cap, const char *dir, const char *code)
{
  char upper[39];
  int i;
  for (i = 0; i < 38; i++) upper[i] = toupper((unsigned char)code[i]);
  upper[38] = 0;
  snprintf(out, cap, "%s/%s.product", dir, upper);
}

/* Reads a whole file (malloc'ed, 0-terminated) or NULL. */
static char *read_file(const char *path)
{
  FILE *f = fopen(path, "rb");
  long n;
  char *r;
  if (f == NULL) return NULL;
  fseek(f, 0, SEEK_END);
  n = ftell(f);
  fseek(f, 0, SEEK_SET);
  r = malloc(n + 1);
  n = (long)fread(r, 1, n, f);
  r[n] = 0;
  fclose(f);
  return r;
}

static int write_file(const char *path, const char *text)
{
  FILE *f = fopen(path, "wb");
  if (f == NULL) return 0;
  fputs(text, f);
  fclose(f);
  return 1;
}

/* Value of the first "name=value" line (malloc'ed) or NULL. */
static char *line_value(const char *text, const char *name)
{
  size_t len = strlen(name);
  const char *p = text;
  while (p && *p)
  {
    const char *end = strchr(p, '\n');
    if (strncmp(p, name, len) == 0 && p[len] == '=')
    {
      size_t n = (end ? (size_t)(end - p) : strlen(p)) - len - 1;
      char *r = malloc(n + 1);
      memcpy(r, p + len + 1, n);
      r[n] = 0;
      if (n && r[n - 1] == '\r') r[n - 1] = 0;
      return r;
    }
    p = end ? end + 1 : NULL;
  }
  return NULL;
}

/* Copy of text without the lines equal to "name=value" (any value when value is NULL). */
static char *drop_line(const char *text, const char *name, const char *value, int *dropped)
{
  char *r = malloc(strlen(text) + 1), *q = r;
  const char *p = text;
  size_t len = strlen(name);
  *dropped = 0;
  while (*p)
  {
    const char *end = strchr(p, '\n');
    size_t n = end ? (size_t)(end - p) + 1 : strlen(p);
    size_t vn = end ? (size_t)(end - p) - len - 1 : n - len - 1;
    if (strncmp(p, name, len) == 0 && p[len] == '='
        && (value == NULL || (vn - (p[len + vn] == '\r') == strlen(value) && strncasecmp(p + len + 1, value, strlen(value)) == 0)))
      (*dropped)++;
    else { memcpy(q, p, n); q += n; }
    p += n;
  }
  *q = 0;
  return r;
}

static char *append_line(const char *text, const char *name, const char *value)
{
  size_t n = strlen(text);
  char *r = malloc(n + strlen(name) + strlen(value) + 4);
  sprintf(r, "%s%s%s=%s\n", text, (n && text[n - 1] != '\n') ? "\n" : "", name, value);
  return r;
}

/* Loads the product file; returns an error code, *text set on success. */
static unsigned load_product(const char *code, char *path, size_t cap, char **text)
{
  const char *dir = store_dir();
  *text = NULL;
  if (dir == NULL) return ERROR_INSTALL_SERVICE_FAILURE;
  if (!is_guid(code)) return ERROR_INVALID_PARAMETER;
  product_file(path, cap, dir, code);
  if ((*text = read_file(path)) == NULL) return ERROR_UNKNOWN_PRODUCT;
  return ERROR_SUCCESS;
}

int MsiSetInternalUI(int level, void **window)
{
  int previous = ui_level;
  void *previous_window = ui_window;
  if (level != 0) ui_level = level;
  if (window) { ui_window = *window; *window = previous_window; }
  return previous;
}

unsigned MsiEnableLogW(unsigned mode, const wchar16 *file, unsigned attributes)
{
  char *path = narrow(file, 1);
  FILE *f;
  time_t t = time(NULL);
  char stamp[64];
  if (path == NULL || !*path || mode == 0)
  {
    log_path[0] = 0;
    log_mode = 0;
    free(path);
    return ERROR_SUCCESS;
  }
  if ((f = fopen(path, (attributes & INSTALLLOGATTRIBUTES_APPEND) ? "a" : "w")) == NULL)
  {
    free(path);
    return ERROR_INSTALL_LOG_FAILURE;
  }
  strftime(stamp, sizeof stamp, "%d.%m.%Y  %H:%M:%S", localtime(&t));
  fprintf(f, "=== Logging started: %s  Build type: SHIP UNICODE 5.00.7601.00  Calling process: %d ===\n", stamp, (int)getpid());
  fclose(f);
  snprintf(log_path, sizeof log_path, "%s", path);
  log_mode = mode;
  free(path);
  return ERROR_SUCCESS;
}

unsigned MsiBeginTransactionW(const wchar16 *name, unsigned attributes, unsigned *handle, void **change_of_owner)
{
  const char *dir = store_dir();
  char tx[4096], src[4096], dst[4096];
  char *text, *tname;
  DIR *d;
  struct dirent *e;
  if (handle) *handle = 0;
  if (change_of_owner) *change_of_owner = NULL;
  if (dir == NULL) return ERROR_INSTALL_SERVICE_FAILURE;
  snprintf(tx, sizeof tx, "%s/transaction", dir);
  if (mkdir(tx, 0755) != 0) return ERROR_INSTALL_ALREADY_RUNNING;
  if ((d = opendir(dir)) != NULL)
  {
    while ((e = readdir(d)) != NULL)
    {
      size_t n = strlen(e->d_name);
      if (n < 8 || strcmp(e->d_name + n - 8, ".product") != 0) continue;
      snprintf(src, sizeof src, "%s/%s", dir, e->d_name);
      snprintf(dst, sizeof dst, "%s/%s", tx, e->d_name);
      if ((text = read_file(src)) != NULL) { write_file(dst, text); free(text); }
    }
    closedir(d);
  }
  tname = narrow(name, 0);
  log_line("Beginning transaction \"%s\"%s", tname, NULL, 0);
  free(tname);
  own_transaction = 1;
  if (handle) *handle = (unsigned)getpid();
  return ERROR_SUCCESS;
}

unsigned MsiEndTransaction(unsigned state)
{
  const char *dir = store_dir();
  char tx[4096], path[4096];
  char *text;
  DIR *d;
  struct dirent *e;
  if (dir == NULL) return ERROR_INSTALL_SERVICE_FAILURE;
  snprintf(tx, sizeof tx, "%s/transaction", dir);
  if ((d = opendir(tx)) == NULL) return ERROR_INVALID_HANDLE_STATE;
  if (state == 0)
  {
    /* Rollback: the products become what they were when the transaction began. */
    DIR *s = opendir(dir);
    while (s && (e = readdir(s)) != NULL)
    {
      size_t n = strlen(e->d_name);
      if (n < 8 || strcmp(e->d_name + n - 8, ".product") != 0) continue;
      snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
      unlink(path);
    }
    if (s) closedir(s);
  }
  while ((e = readdir(d)) != NULL)
  {
    if (e->d_name[0] == '.') continue;
    snprintf(path, sizeof path, "%s/%s", tx, e->d_name);
    if (state == 0 && (text = read_file(path)) != NULL)
    {
      char back[4096];
      snprintf(back, sizeof back, "%s/%s", dir, e->d_name);
      write_file(back, text);
      free(text);
    }
    unlink(path);
  }
  closedir(d);
  rmdir(tx);
  own_transaction = 0;
  log_line(state == 0 ? "Transaction rolled back.%s%s" : "Transaction committed.%s%s", NULL, NULL, 0);
  return ERROR_SUCCESS;
}

unsigned MsiApplyPatchW(const wchar16 *patch_package, const wchar16 *install_package, unsigned install_type, const wchar16 *command_line)
{
  char *msp = narrow(patch_package, 1), *product = narrow(install_package, 0), *cmd = narrow(command_line, 0);
  char path[4096];
  char *patch = NULL, *code = NULL, *targets = NULL, *text = NULL, *applied = NULL, *updated;
  unsigned r;
  if (log_mode & INSTALLLOGMODE_VERBOSE) log_line("Command line: %s%s", cmd, NULL, 0);
  if (msp == NULL || product == NULL) r = ERROR_INVALID_PARAMETER;
  else if ((patch = read_file(msp)) == NULL) r = ERROR_PATCH_PACKAGE_OPEN_FAILED;
  else if ((code = line_value(patch, "PatchCode")) == NULL || !is_guid(code)
           || (targets = line_value(patch, "TargetProductCodes")) == NULL) r = ERROR_PATCH_PACKAGE_INVALID;
  else if ((r = load_product(product, path, sizeof path, &text)) != ERROR_SUCCESS) ;
  else if (strcasestr(targets, product) == NULL) r = ERROR_PATCH_TARGET_NOT_FOUND;
  else
  {
    int dropped;
    updated = drop_line(text, "Patch", code, &dropped);
    applied = append_line(updated, "Patch", code);
    free(updated);
    if (!write_file(path, applied)) r = ERROR_INSTALL_FAILURE;
    else
    {
      char *reboot = line_value(patch, "RebootRequired");
      r = (reboot && strcmp(reboot, "1") == 0) ? ERROR_SUCCESS_REBOOT_REQUIRED : ERROR_SUCCESS;
      free(reboot);
    }
  }
  log_line("Applying patch \"%s\" to product %s: %u", msp, product, r);
  free(msp); free(product); free(cmd); free(patch); free(code); free(targets); free(text); free(applied);
  return r;
}

unsigned MsiRemovePatchesW(const wchar16 *patch_list, const wchar16 *product_code, unsigned install_type, const wchar16 *property_list)
{
  char *list = narrow(patch_list, 1), *product = narrow(product_code, 0), *props = narrow(property_list, 0);
  char path[4096];
  char *text = NULL, *item, *save = NULL;
  unsigned r;
  if (log_mode & INSTALLLOGMODE_VERBOSE) log_line("Command line: %s%s", props, NULL, 0);
  if (list == NULL || product == NULL) r = ERROR_INVALID_PARAMETER;
  else if ((r = load_product(product, path, sizeof path, &text)) == ERROR_SUCCESS)
  {
    /* The list holds patch codes or patch package paths, separated by ';'. */
    for (item = strtok_r(list, ";", &save); item && r == ERROR_SUCCESS; item = strtok_r(NULL, ";", &save))
    {
      char *code = NULL, *patch = NULL, *rest;
      int dropped = 0;
      if (is_guid(item)) code = strdup(item);
      else if ((patch = read_file(item)) != NULL) code = line_value(patch, "PatchCode");
      if (code == NULL) { r = patch ? ERROR_PATCH_PACKAGE_INVALID : ERROR_PATCH_PACKAGE_OPEN_FAILED; free(patch); break; }
      rest = drop_line(text, "Patch", code, &dropped);
      free(text);
      text = rest;
      if (!dropped) r = ERROR_UNKNOWN_PATCH;
      log_line("Removing patch %s from product %s: %u", code, product, r);
      free(code);
      free(patch);
    }
    if (r == ERROR_SUCCESS && !write_file(path, text)) r = ERROR_INSTALL_FAILURE;
  }
  free(list); free(product); free(props); free(text);
  return r;
}

typedef struct { unsigned cbSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformID; } DLLVERSIONINFO;

unsigned DllGetVersion(DLLVERSIONINFO *info)
{
  const char *v = getenv("MSI_STANDIN_VERSION"); /* "major.minor.build" of the host's installer service */
  if (info == NULL || info->cbSize < sizeof(DLLVERSIONINFO)) return E_INVALIDARG;
  info->dwMajorVersion = 5;
  info->dwMinorVersion = 0;
  info->dwBuildNumber = 7601;
  if (v != NULL) sscanf(v, "%u.%u.%u", &info->dwMajorVersion, &info->dwMinorVersion, &info->dwBuildNumber);
  info->dwPlatformID = 2; /* DLLVER_PLATFORM_NT */
  return 0;
}

unsigned MsiGetProductInfoW(const wchar16 *product_code, const wchar16 *property, wchar16 *value, unsigned *capacity)
{
  char *product = narrow(product_code, 0), *name = narrow(property, 0);
  char path[4096];
  char *text = NULL, *found = NULL;
  unsigned r;
  if (product == NULL || name == NULL || (value && capacity == NULL)) r = ERROR_INVALID_PARAMETER;
  else if ((r = load_product(product, path, sizeof path, &text)) != ERROR_SUCCESS) ;
  else if ((found = line_value(text, name)) == NULL) r = ERROR_UNKNOWN_PROPERTY;
  else
  {
    size_t needed = widen(found, value, value ? *capacity : 0);
    if (value && needed >= *capacity) r = ERROR_MORE_DATA;
    if (capacity) *capacity = (unsigned)needed;
  }
  free(product); free(name); free(text); free(found);
  return r;
}

unsigned MsiSourceListSetInfoW(const wchar16 *product_or_patch, const wchar16 *user_sid, int context, unsigned options, const wchar16 *property, const wchar16 *value)
{
  char *product = narrow(product_or_patch, 0), *name = narrow(property, 0), *v = narrow(value, 0);
  char path[4096];
  char *text = NULL, *rest, *updated;
  int dropped;
  unsigned r;
  if (product == NULL || name == NULL || v == NULL) r = ERROR_INVALID_PARAMETER;
  else if ((r = load_product(product, path, sizeof path, &text)) == ERROR_SUCCESS)
  {
    rest = drop_line(text, name, NULL, &dropped);
    updated = append_line(rest, name, v);
    if (!write_file(path, updated)) r = ERROR_INSTALL_FAILURE;
    free(rest);
    free(updated);
  }
  free(product); free(name); free(v); free(text);
  return r;
}

/* Reads field column of a "[Property]" row named name from a stand-in database (tab-separated). */
static char *database_property(const char *db, const char *name)
{
  const char *p = strstr(db, "\n[Property]\n");
  size_t len = strlen(name);
  int line = 0;
  if (p == NULL && strncmp(db, "[Property]\n", 11) == 0) p = db - 1;
  if (p == NULL) return NULL;
  for (p += 12; *p && *p != '['; line++)
  {
    const char *end = strchr(p, '\n');
    if (line >= 2 && strncmp(p, name, len) == 0 && p[len] == '\t')
    {
      size_t n = (end ? (size_t)(end - p) : strlen(p)) - len - 1;
      char *r = malloc(n + 1);
      memcpy(r, p + len + 1, n);
      r[n] = 0;
      return r;
    }
    if (end == NULL) break;
    p = end + 1;
  }
  return NULL;
}

unsigned MsiInstallProductW(const wchar16 *package_path, const wchar16 *command_line)
{
  char *package = narrow(package_path, 1);
  const char *dir = store_dir();
  char path[4096];
  char *db = NULL, *code = NULL, *version = NULL, *name = NULL, *text;
  unsigned r;
  if (dir == NULL) r = ERROR_INSTALL_SERVICE_FAILURE;
  else if (package == NULL || (db = read_file(package)) == NULL) r = ERROR_INSTALL_PACKAGE_OPEN_FAILED;
  else if ((code = database_property(db, "ProductCode")) == NULL || !is_guid(code)
           || (version = database_property(db, "ProductVersion")) == NULL) r = ERROR_INSTALL_PACKAGE_INVALID;
  else
  {
    name = database_property(db, "ProductName");
    text = malloc(strlen(version) + strlen(package) + (name ? strlen(name) : 0) + 80);
    sprintf(text, "VersionString=%s\nInstalledProductName=%s\nLocalPackage=%s\n", version, name ? name : "", package);
    product_file(path, sizeof path, dir, code);
    r = write_file(path, text) ? ERROR_SUCCESS : ERROR_INSTALL_FAILURE;
    free(text);
  }
  log_line("Installing product \"%s\" %s: %u", package, code, r);
  free(package); free(db); free(code); free(version); free(name);
  return r;
}

unsigned MsiConfigureProductExW(const wchar16 *product_code, int install_level, int install_state, const wchar16 *command_line)
{
  char *product = narrow(product_code, 0);
  char path[4096];
  char *text = NULL;
  unsigned r = product ? load_product(product, path, sizeof path, &text) : ERROR_INVALID_PARAMETER;
  if (r == ERROR_SUCCESS && install_state == INSTALLSTATE_ABSENT && unlink(path) != 0) r = ERROR_INSTALL_FAILURE;
  log_line("Configuring product %s%s: %u", product, NULL, r);
  free(product); free(text);
  return r;
}

unsigned MsiConfigureProductW(const wchar16 *product_code, int install_level, int install_state)
{
  return MsiConfigureProductExW(product_code, install_level, install_state, NULL);
}

unsigned MsiReinstallProductW(const wchar16 *product_code, unsigned reinstall_mode)
{
  return MsiConfigureProductExW(product_code, 0, 5 /* INSTALLSTATE_DEFAULT */, NULL);
}

unsigned MsiConfigureFeatureW(const wchar16 *product_code, const wchar16 *feature, int install_state)
{
  char *product = narrow(product_code, 0), *name = narrow(feature, 0);
  char path[4096], key[1024], state[16];
  char *text = NULL, *rest, *updated;
  int dropped;
  unsigned r = (product && name) ? load_product(product, path, sizeof path, &text) : ERROR_INVALID_PARAMETER;
  if (r == ERROR_SUCCESS)
  {
    /* The feature's install state is kept as the line "FeatureState.<feature>=<state>". */
    snprintf(key, sizeof key, "FeatureState.%s", name);
    snprintf(state, sizeof state, "%d", install_state);
    rest = drop_line(text, key, NULL, &dropped);
    updated = append_line(rest, key, state);
    if (!write_file(path, updated)) r = ERROR_INSTALL_FAILURE;
    free(rest);
    free(updated);
  }
  free(product); free(name); free(text);
  return r;
}

unsigned MsiCloseAllHandles(void)
{
  /* The only handle this stand-in hands out is the transaction begun by this process. */
  return own_transaction ? 1 : 0;
}
