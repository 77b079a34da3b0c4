/* Stand-in for shell32.dll's SHGetFolderPath (ANSI entry, as KnownFolders declares it), built into
 * libshell32.so for Mono on Linux. It answers this machine's folders for a CSIDL the way Mono's
 * Environment.GetFolderPath does on Linux (home, XDG folders from the environment and
 * user-dirs.dirs, /usr/share); folders that do not exist here give E_FAIL and an empty path. */
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MAX_PATH 260
#define S_OK 0
#define E_FAIL ((int32_t)0x80004005)
#define E_INVALIDARG ((int32_t)0x80070057)

static const char *home(void)
{
    const char *h = getenv("HOME");
    struct passwd *pw;
    if (h == NULL && (pw = getpwuid(getuid())) != NULL) h = pw->pw_dir;
    return h ? h : "";
}

static void env_or(char *out, const char *var, const char *base, const char *rest)
{
    const char *v = getenv(var);
    if (v && *v) snprintf(out, 4096, "%s", v);
    else snprintf(out, 4096, "%s/%s", base, rest);
}

/* An XDG user folder: its variable, else its line in user-dirs.dirs, else ~/fallback. */
static void xdg_user_dir(char *out, const char *config, const char *key, const char *fallback)
{
    char file[4096], line[4096];
    const char *v = getenv(key);
    FILE *f;
    size_t kl = strlen(key);
    if (v && *v) { snprintf(out, 4096, "%s", v); return; }
    snprintf(out, 4096, "%s/%s", home(), fallback);
    snprintf(file, sizeof file, "%s/user-dirs.dirs", config);
    if ((f = fopen(file, "r")) == NULL) return;
    while (fgets(line, sizeof line, f)) {
        char *s = line, *e;
        while (*s == ' ' || *s == '\t') s++;
        if (strncmp(s, key, kl) || s[kl] != '=') continue;
        s += kl + 1;
        e = s + strlen(s);
        while (e > s && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ' || e[-1] == '\t')) *--e = 0;
        if (*s == '"') s++;
        if (e > s && e[-1] == '"') *--e = 0;
        if (!strncmp(s, "$HOME/", 6)) snprintf(out, 4096, "%s/%s", home(), s + 6);
        else if (*s != '/') snprintf(out, 4096, "%s/%s", home(), s);
        else snprintf(out, 4096, "%s", s);
        break;
    }
    fclose(f);
}

int32_t SHGetFolderPathA(void *hwndOwner, int32_t nFolder, void *hToken, uint32_t dwFlags, char *pszPath)
{
    char path[4096] = "", data[4096], config[4096];
    env_or(data, "XDG_DATA_HOME", home(), ".local/share");
    env_or(config, "XDG_CONFIG_HOME", home(), ".config");
    switch (nFolder & 0xFF) {  /* the high byte holds CSIDL_FLAG_* bits */
    case 0x00: case 0x10: xdg_user_dir(path, config, "XDG_DESKTOP_DIR", "Desktop"); break;  /* DESKTOP, DESKTOPDIRECTORY */
    case 0x05: case 0x28: snprintf(path, sizeof path, "%s", home()); break;                  /* PERSONAL, PROFILE */
    case 0x0d: xdg_user_dir(path, config, "XDG_MUSIC_DIR", "Music"); break;                   /* MYMUSIC */
    case 0x0e: xdg_user_dir(path, config, "XDG_VIDEOS_DIR", "Videos"); break;                 /* MYVIDEO */
    case 0x27: xdg_user_dir(path, config, "XDG_PICTURES_DIR", "Pictures"); break;             /* MYPICTURES */
    case 0x15: xdg_user_dir(path, config, "XDG_TEMPLATES_DIR", "Templates"); break;           /* TEMPLATES */
    case 0x14: snprintf(path, sizeof path, "%s/.fonts", home()); break;                      /* FONTS */
    case 0x1a: snprintf(path, sizeof path, "%s", config); break;                             /* APPDATA */
    case 0x1c: snprintf(path, sizeof path, "%s", data); break;                               /* LOCAL_APPDATA */
    case 0x23: snprintf(path, sizeof path, "/usr/share"); break;                             /* COMMON_APPDATA */
    case 0x2d: snprintf(path, sizeof path, "/usr/share/templates"); break;                   /* COMMON_TEMPLATES */
    default:
        if ((nFolder & 0xFF) > 0x3b) { if (pszPath) *pszPath = 0; return E_INVALIDARG; }
    }
    if (pszPath == NULL) return E_INVALIDARG;
    snprintf(pszPath, MAX_PATH, "%s", path);
    return *path ? S_OK : E_FAIL;
}
