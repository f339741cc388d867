/*
 * Stand-in for vspdctl.dll, the control library of the virtual serial port driver (VSPD) that
 * the program and its installer call through their VCOM class (DllImport "vspdctl.dll"; Mono
 * loads this file, built as libvspdctl.so, in its place). It keeps the virtual port pairs that
 * the driver would hold. Like the driver's pairs, they belong to the machine, not to one process
 * or user, and last until deleted, so they live in one file, /var/tmp/vspdctl.pairs (kept across
 * restarts, writable by every user), one pair per line as "NAME1<TAB>NAME2". Each call locks the
 * file, so several processes can create and delete pairs at once. Port names compare without
 * regard to case, as Windows compares COM port names.
 *
 * Only the entry points that the program calls are here: CreatePair, DeletePair, DeleteAll.
 * Each returns a Win32 BOOL (nonzero for success), which is how .NET marshals a bool return.
 */
#include <fcntl.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <unistd.h>

#define STATE_FILE "/var/tmp/vspdctl.pairs"
#define MAX_NAME 255

typedef struct { char a[MAX_NAME + 1], b[MAX_NAME + 1]; } pair_t;

typedef struct {
    int fd;
    pair_t *pairs;
    size_t count;
} state_t;

static int state_close(state_t *st, int write_back);

/* Makes room for one more pair; returns 0 when memory runs out. */
static int add_room(state_t *st)
{
    pair_t *grown = realloc(st->pairs, (st->count + 1) * sizeof(pair_t));
    if (grown == NULL)
        return 0;
    st->pairs = grown;
    return 1;
}

/* Opens and locks the state file and reads its pairs; returns 0 on failure. */
static int state_open(state_t *st)
{
    char *text = NULL, *line, *save = NULL;
    size_t len = 0, cap = 0;
    ssize_t n;
    char buf[4096];

    st->pairs = NULL;
    st->count = 0;
    st->fd = open(STATE_FILE, O_RDWR | O_CREAT, 0666);
    if (st->fd < 0)
        return 0;
    fchmod(st->fd, 0666);
    if (flock(st->fd, LOCK_EX) != 0) {
        close(st->fd);
        return 0;
    }
    while ((n = read(st->fd, buf, sizeof buf)) > 0) {
        if (len + (size_t)n + 1 > cap) {
            char *grown = realloc(text, cap = (len + (size_t)n + 1) * 2);
            if (grown == NULL) {
                free(text);
                state_close(st, 0);
                return 0;
            }
            text = grown;
        }
        memcpy(text + len, buf, (size_t)n);
        len += (size_t)n;
    }
    if (n < 0) {
        free(text);
        state_close(st, 0);
        return 0;
    }
    if (text == NULL)
        return 1;
    text[len] = '\0';
    for (line = strtok_r(text, "\n", &save); line != NULL; line = strtok_r(NULL, "\n", &save)) {
        char *tab = strchr(line, '\t');
        if (tab == NULL || tab - line > MAX_NAME || strlen(tab + 1) > MAX_NAME)
            continue;
        if (!add_room(st)) {
            free(text);
            state_close(st, 0);
            return 0;
        }
        *tab = '\0';
        strcpy(st->pairs[st->count].a, line);
        strcpy(st->pairs[st->count].b, tab + 1);
        st->count++;
    }
    free(text);
    return 1;
}

/* Writes the pairs back when asked to, then unlocks and closes; returns 0 if writing failed. */
static int state_close(state_t *st, int write_back)
{
    int ok = 1;
    size_t i;

    if (write_back) {
        ok = ftruncate(st->fd, 0) == 0 && lseek(st->fd, 0, SEEK_SET) == 0;
        for (i = 0; ok && i < st->count; i++) {
            size_t la = strlen(st->pairs[i].a), lb = strlen(st->pairs[i].b);
            ok = write(st->fd, st->pairs[i].a, la) == (ssize_t)la
                && write(st->fd, "\t", 1) == 1
                && write(st->fd, st->pairs[i].b, lb) == (ssize_t)lb
                && write(st->fd, "\n", 1) == 1;
        }
    }
    free(st->pairs);
    flock(st->fd, LOCK_UN);
    close(st->fd);
    return ok;
}

/* A usable port name: present, not empty, not too long, no tab or line break. */
static int valid_name(const char *name)
{
    return name != NULL && name[0] != '\0' && strlen(name) <= MAX_NAME && strpbrk(name, "\t\r\n") == NULL;
}

/* Index of the pair that holds the port name, or -1. */
static long find_pair(const state_t *st, const char *name)
{
    size_t i;
    for (i = 0; i < st->count; i++)
        if (strcasecmp(st->pairs[i].a, name) == 0 || strcasecmp(st->pairs[i].b, name) == 0)
            return (long)i;
    return -1;
}

/* Creates the pair comName1 <-> comName2; fails if a name is unusable, both are the same, or
   either already belongs to a pair. */
int CreatePair(const char *comName1, const char *comName2)
{
    state_t st;

    if (!valid_name(comName1) || !valid_name(comName2) || strcasecmp(comName1, comName2) == 0)
        return 0;
    if (!state_open(&st))
        return 0;
    if (find_pair(&st, comName1) >= 0 || find_pair(&st, comName2) >= 0) {
        state_close(&st, 0);
        return 0;
    }
    if (!add_room(&st)) {
        state_close(&st, 0);
        return 0;
    }
    strcpy(st.pairs[st.count].a, comName1);
    strcpy(st.pairs[st.count].b, comName2);
    st.count++;
    return state_close(&st, 1);
}

/* Deletes the pair that comName belongs to (either end); fails if there is none. */
int DeletePair(const char *comName)
{
    state_t st;
    long i;

    if (!valid_name(comName) || !state_open(&st))
        return 0;
    i = find_pair(&st, comName);
    if (i < 0) {
        state_close(&st, 0);
        return 0;
    }
    memmove(&st.pairs[i], &st.pairs[i + 1], (st.count - (size_t)i - 1) * sizeof(pair_t));
    st.count--;
    return state_close(&st, 1);
}

/* Deletes every pair. */
int DeleteAll(void)
{
    state_t st;

    if (!state_open(&st))
        return 0;
    st.count = 0;
    return state_close(&st, 1);
}
