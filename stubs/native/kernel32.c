/* Stand-in for the kernel32.dll functions Helpers.Console declares (AttachConsole,
 * CreateToolhelp32Snapshot, Process32First/Next), built into libkernel32.so for Mono on Linux.
 * A console here is a terminal: a process has one when one of its standard streams is a terminal.
 * AttachConsole points this process's stdout and stderr at the given process's terminal. The
 * process snapshot is read from /proc. Errors are left in errno, where Mono's SetLastError finds
 * them. */
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NO_MORE_FILES 18
#define ERROR_BAD_LENGTH 24
#define ERROR_GEN_FAILURE 31
#define ATTACH_PARENT_PROCESS ((uint32_t)-1)
#define TH32CS_SNAPPROCESS 2
#define SNAPSHOT_MAGIC 0x534e4150u

/* PROCESSENTRY32 (ANSI) as the runtime marshals it: szExeFile holds 260 bytes. */
struct processentry32 {
    uint32_t dwSize, cntUsage, th32ProcessID;
    uintptr_t th32DefaultHeapID;
    uint32_t th32ModuleID, cntThreads, th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    char szExeFile[260];
};

struct process { uint32_t pid, ppid, threads; int32_t priority; char name[260]; };
struct snapshot { uint32_t magic, count, next; struct process *list; };

static int is_terminal(const char *link)
{
    return !strncmp(link, "/dev/pts/", 9) || !strncmp(link, "/dev/tty", 8) || !strncmp(link, "/dev/console", 12);
}

int AttachConsole(uint32_t dwProcessId)
{
    pid_t pid = dwProcessId == ATTACH_PARENT_PROCESS ? getppid() : (pid_t)dwProcessId;
    char proc[64], link[4096];
    int fd;
    snprintf(proc, sizeof proc, "/proc/%d", (int)pid);
    if ((int)pid <= 0 || access(proc, F_OK) != 0) { errno = ERROR_GEN_FAILURE; return 0; }
    if (isatty(1) || isatty(2)) { errno = ERROR_ACCESS_DENIED; return 0; }
    for (int i = 0; i < 3; i++) {
        ssize_t n;
        snprintf(proc, sizeof proc, "/proc/%d/fd/%d", (int)pid, i);
        if ((n = readlink(proc, link, sizeof link - 1)) <= 0) continue;
        link[n] = 0;
        if (is_terminal(link) && (fd = open(link, O_WRONLY | O_NOCTTY)) >= 0) {
            dup2(fd, 1);
            dup2(fd, 2);
            close(fd);
            return 1;
        }
    }
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

static int read_process(uint32_t pid, struct process *p)
{
    char file[64], buf[1024], *name, *end;
    FILE *f;
    size_t n;
    int ppid = 0, threads = 0;
    long priority = 0;
    snprintf(file, sizeof file, "/proc/%u/stat", pid);
    if ((f = fopen(file, "r")) == NULL) return 0;
    n = fread(buf, 1, sizeof buf - 1, f);
    fclose(f);
    buf[n] = 0;
    /* pid (comm) state ppid pgrp session tty tpgid flags minflt cminflt majflt cmajflt utime stime
       cutime cstime priority nice num_threads ... */
    if ((name = strchr(buf, '(')) == NULL || (end = strrchr(buf, ')')) == NULL) return 0;
    *end = 0;
    if (sscanf(end + 2, "%*c %d %*d %*d %*d %*d %*u %*u %*u %*u %*u %*u %*u %*d %*d %ld %*d %d",
               &ppid, &priority, &threads) != 3) return 0;
    p->pid = pid;
    p->ppid = (uint32_t)ppid;
    p->threads = (uint32_t)threads;
    p->priority = (int32_t)priority;
    snprintf(p->name, sizeof p->name, "%s", name + 1);
    return 1;
}

void *CreateToolhelp32Snapshot(uint32_t dwFlags, uint32_t th32ProcessID)
{
    struct snapshot *s = calloc(1, sizeof *s);
    DIR *d;
    struct dirent *e;
    s->magic = SNAPSHOT_MAGIC;
    if (!(dwFlags & TH32CS_SNAPPROCESS)) return s;
    if ((d = opendir("/proc")) == NULL) { free(s); errno = ERROR_ACCESS_DENIED; return (void *)(intptr_t)-1; }
    while ((e = readdir(d)) != NULL) {
        char *rest;
        unsigned long pid = strtoul(e->d_name, &rest, 10);
        if (*rest || pid == 0) continue;
        s->list = realloc(s->list, sizeof *s->list * (s->count + 1));
        if (read_process((uint32_t)pid, &s->list[s->count])) s->count++;
    }
    closedir(d);
    return s;
}

static int fill(struct snapshot *s, struct processentry32 *pe)
{
    struct process *p;
    if (s == NULL || s == (void *)(intptr_t)-1 || s->magic != SNAPSHOT_MAGIC) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (pe == NULL || pe->dwSize < sizeof *pe) { errno = ERROR_BAD_LENGTH; return 0; }
    if (s->next >= s->count) { errno = ERROR_NO_MORE_FILES; return 0; }
    p = &s->list[s->next++];
    pe->cntUsage = 0;
    pe->th32ProcessID = p->pid;
    pe->th32DefaultHeapID = 0;
    pe->th32ModuleID = 0;
    pe->cntThreads = p->threads;
    pe->th32ParentProcessID = p->ppid;
    pe->pcPriClassBase = p->priority;
    pe->dwFlags = 0;
    snprintf(pe->szExeFile, sizeof pe->szExeFile, "%s", p->name);
    return 1;
}

int Process32First(void *hSnapshot, struct processentry32 *lppe)
{
    if (hSnapshot != NULL && hSnapshot != (void *)(intptr_t)-1 && ((struct snapshot *)hSnapshot)->magic == SNAPSHOT_MAGIC)
        ((struct snapshot *)hSnapshot)->next = 0;
    return fill(hSnapshot, lppe);
}

int Process32Next(void *hSnapshot, struct processentry32 *lppe)
{
    return fill(hSnapshot, lppe);
}
