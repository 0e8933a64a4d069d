/*
 * Stand-in for the VISA library visa64, built by stubs/Native.targets into visa64.dll.so, the
 * file .NET probes for [DllImport("visa64.dll")] on Linux. It exports the seven functions that
 * VisaDevice declares. Only TCPIP[n]::host::port::SOCKET resources are served, over a plain TCP
 * connection; any other resource gives VI_ERROR_INV_RSRC_NAME. Attributes are kept per session
 * (any id may be set and read back); VI_ATTR_TMO_VALUE is the read timeout in ms and
 * VI_ATTR_TERMCHAR_EN / VI_ATTR_TERMCHAR end a read at the termination character. Status values
 * are those of VisaStatusConstants.
 */
#include <netdb.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <poll.h>
#include <pthread.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define VI_SUCCESS 0
#define VI_SUCCESS_TERM_CHAR 1073676293
#define VI_SUCCESS_MAX_CNT 1073676294
#define VI_ERROR_SYSTEM_ERROR (-1073807360)
#define VI_ERROR_INV_OBJECT (-1073807346)
#define VI_ERROR_RSRC_NFOUND (-1073807343)
#define VI_ERROR_INV_RSRC_NAME (-1073807342)
#define VI_ERROR_TMO (-1073807339)
#define VI_ERROR_NSUP_ATTR (-1073807331)
#define VI_ERROR_CONN_LOST (-1073807194)
#define VI_ATTR_TERMCHAR 1073676312u
#define VI_ATTR_TMO_VALUE 1073676314u
#define VI_ATTR_TERMCHAR_EN 1073676344u
#define VI_ATTR_TCPIP_NODELAY 1073676698u
#define VI_TMO_INFINITE 0xFFFFFFFFu

#define MAX_SESSIONS 64
#define MAX_ATTRS 32

typedef struct
{
    unsigned int id;                /* 0 = free slot */
    int fd;                         /* -1 for the resource manager */
    int attrCount;
    unsigned int attrIds[MAX_ATTRS];
    unsigned int attrValues[MAX_ATTRS];
} Session;

static Session sessions[MAX_SESSIONS];
static unsigned int nextId = 1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Session *FindSession(unsigned int id)
{
    for (int i = 0; id != 0 && i < MAX_SESSIONS; i++)
        if (sessions[i].id == id)
            return &sessions[i];
    return NULL;
}

static unsigned int *FindAttribute(Session *s, unsigned int attr)
{
    for (int i = 0; i < s->attrCount; i++)
        if (s->attrIds[i] == attr)
            return &s->attrValues[i];
    return NULL;
}

static int StoreAttribute(Session *s, unsigned int attr, unsigned int value)
{
    unsigned int *slot = FindAttribute(s, attr);
    if (slot == NULL)
    {
        if (s->attrCount == MAX_ATTRS)
            return VI_ERROR_SYSTEM_ERROR;
        s->attrIds[s->attrCount] = attr;
        slot = &s->attrValues[s->attrCount++];
    }
    *slot = value;
    return VI_SUCCESS;
}

/* Takes a free slot for a new session with the default attributes. */
static Session *NewSession(int fd)
{
    Session *s = NULL;
    pthread_mutex_lock(&lock);
    for (int i = 0; s == NULL && i < MAX_SESSIONS; i++)
        if (sessions[i].id == 0)
            s = &sessions[i];
    if (s != NULL)
    {
        memset(s, 0, sizeof(*s));
        s->id = nextId++;
        s->fd = fd;
        StoreAttribute(s, VI_ATTR_TMO_VALUE, 2000);
        StoreAttribute(s, VI_ATTR_TERMCHAR, 10);
        StoreAttribute(s, VI_ATTR_TERMCHAR_EN, 0);
    }
    pthread_mutex_unlock(&lock);
    return s;
}

int viOpenDefaultRM(unsigned int *session)
{
    Session *s = NewSession(-1);
    if (s == NULL)
        return VI_ERROR_SYSTEM_ERROR;
    *session = s->id;
    return VI_SUCCESS;
}

int viOpen(unsigned int rm, const char *name, int accessMode, unsigned int timeout, unsigned int *vi)
{
    char host[256], port[16], tail[16];
    int board = 0, used = 0;
    struct addrinfo hints, *found, *a;
    (void)accessMode;
    (void)timeout;

    if (FindSession(rm) == NULL)
        return VI_ERROR_INV_OBJECT;
    /* TCPIP[board]::host::port::SOCKET, letters in any case as in VISA */
    if (strncasecmp(name, "TCPIP", 5) != 0)
        return VI_ERROR_INV_RSRC_NAME;
    sscanf(name + 5, "%d%n", &board, &used);
    if (sscanf(name + 5 + used, "::%255[^:]::%15[0-9]::%15s", host, port, tail) != 3 || strcasecmp(tail, "SOCKET") != 0)
        return VI_ERROR_INV_RSRC_NAME;

    memset(&hints, 0, sizeof(hints));
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &found) != 0)
        return VI_ERROR_RSRC_NFOUND;
    int fd = -1;
    for (a = found; a != NULL && fd < 0; a = a->ai_next)
    {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd >= 0 && connect(fd, a->ai_addr, a->ai_addrlen) != 0)
        {
            close(fd);
            fd = -1;
        }
    }
    freeaddrinfo(found);
    if (fd < 0)
        return VI_ERROR_RSRC_NFOUND;

    Session *s = NewSession(fd);
    if (s == NULL)
    {
        close(fd);
        return VI_ERROR_SYSTEM_ERROR;
    }
    *vi = s->id;
    return VI_SUCCESS;
}

int viClose(unsigned int vi)
{
    pthread_mutex_lock(&lock);
    Session *s = FindSession(vi);
    if (s != NULL)
    {
        if (s->fd >= 0)
            close(s->fd);
        s->id = 0;
    }
    pthread_mutex_unlock(&lock);
    return s == NULL ? VI_ERROR_INV_OBJECT : VI_SUCCESS;
}

int viWrite(unsigned int vi, const char *buffer, int count, int *retCount)
{
    Session *s = FindSession(vi);
    *retCount = 0;
    if (s == NULL || s->fd < 0)
        return VI_ERROR_INV_OBJECT;
    while (*retCount < count)
    {
        ssize_t n = send(s->fd, buffer + *retCount, count - *retCount, MSG_NOSIGNAL);
        if (n <= 0)
            return VI_ERROR_CONN_LOST;
        *retCount += (int)n;
    }
    return VI_SUCCESS;
}

static long long NowMs(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

/* Reads until count bytes, the termination character (if enabled) or the timeout. */
int viRead(unsigned int vi, char *buffer, int count, int *retCount)
{
    Session *s = FindSession(vi);
    *retCount = 0;
    if (s == NULL || s->fd < 0)
        return VI_ERROR_INV_OBJECT;
    unsigned int timeout = *FindAttribute(s, VI_ATTR_TMO_VALUE);
    int termEnabled = *FindAttribute(s, VI_ATTR_TERMCHAR_EN) != 0;
    char termChar = (char)*FindAttribute(s, VI_ATTR_TERMCHAR);
    long long deadline = NowMs() + timeout;
    int status = VI_SUCCESS_MAX_CNT;

    while (*retCount < count)
    {
        long long left = deadline - NowMs();
        struct pollfd p = { s->fd, POLLIN, 0 };
        if (poll(&p, 1, timeout == VI_TMO_INFINITE ? -1 : left > 0 ? (int)left : 0) <= 0)
        {
            status = VI_ERROR_TMO;
            break;
        }
        /* Look at what has arrived and take it only up to the termination character. */
        ssize_t n = recv(s->fd, buffer + *retCount, count - *retCount, MSG_PEEK);
        if (n <= 0)
        {
            status = VI_ERROR_CONN_LOST;
            break;
        }
        char *end = termEnabled ? memchr(buffer + *retCount, termChar, n) : NULL;
        if (end != NULL)
            n = end - (buffer + *retCount) + 1;
        *retCount += (int)recv(s->fd, buffer + *retCount, n, 0);
        if (end != NULL)
        {
            status = VI_SUCCESS_TERM_CHAR;
            break;
        }
    }
    /* The caller marshals the buffer as an ANSI string, so end it where there is room. */
    if (*retCount < count)
        buffer[*retCount] = '\0';
    return status;
}

int viGetAttribute(unsigned int vi, unsigned int attribute, unsigned int *value)
{
    Session *s = FindSession(vi);
    if (s == NULL)
        return VI_ERROR_INV_OBJECT;
    unsigned int *slot = FindAttribute(s, attribute);
    if (slot == NULL)
        return VI_ERROR_NSUP_ATTR;
    *value = *slot;
    return VI_SUCCESS;
}

int viSetAttribute(unsigned int vi, unsigned int attribute, unsigned int value)
{
    Session *s = FindSession(vi);
    if (s == NULL)
        return VI_ERROR_INV_OBJECT;
    if (attribute == VI_ATTR_TCPIP_NODELAY && s->fd >= 0)
    {
        int on = value != 0;
        setsockopt(s->fd, IPPROTO_TCP, TCP_NODELAY, &on, sizeof(on));
    }
    return StoreAttribute(s, attribute, value);
}
