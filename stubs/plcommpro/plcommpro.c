/*
 * Stand-in for ZKTeco's PullSDK, plcommpro.dll, and the InBio access-control panel behind it, neither of
 * which can be had here. It is not the SDK: it keeps one panel per IP address in memory for the life of
 * the process, with the tables that ZKInBioConnector reads and writes, and exports only the functions
 * that the connector calls. A row added to "transaction" is a card swipe, queued for GetRTLog. Door and
 * parameter commands are printed on standard error, since a panel's relays and clock can't be seen here.
 * Built by the README's commands into libplcommpro.so; Mono finds it through ZKInBioConnector.dll.config.
 */
#include <arpa/inet.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_FIELDS 31
#define MAX_PANELS 64
#define TRANSACTION 5

struct table
{
    const char *name;
    const char *fields[MAX_FIELDS + 1];
    unsigned keys; /* bit f set: field f is a key, rows with the same keys are one row */
};

static const struct table tables[] =
{
    { "user", { "CardNo", "Pin", "Password", "Group", "StartTime", "EndTime", "SuperAuthorize" }, 2 },
    { "userauthorize", { "Pin", "AuthorizeTimezoneId", "AuthorizeDoorId" }, 5 },
    { "templatev10", { "Size", "UID", "Pin", "FingerID", "Valid", "Template", "Resverd", "EndTag" }, 12 },
    { "timezone", { "TimezoneId", "SunTime1", "SunTime2", "SunTime3", "MonTime1", "MonTime2", "MonTime3",
        "TueTime1", "TueTime2", "TueTime3", "WedTime1", "WedTime2", "WedTime3", "ThuTime1", "ThuTime2", "ThuTime3",
        "FriTime1", "FriTime2", "FriTime3", "SatTime1", "SatTime2", "SatTime3", "Hol1Time1", "Hol1Time2",
        "Hol1Time3", "Hol2Time1", "Hol2Time2", "Hol2Time3", "Hol3Time1", "Hol3Time2", "Hol3Time3" }, 1 },
    { "holiday", { "Holiday", "HolidayType", "Loop" }, 1 },
    { "transaction", { "Cardno", "Pin", "Verified", "DoorID", "EventType", "InOutState", "Time_second" }, 0 },
    { "multimcard", { "Index", "DoorId", "Group1", "Group2", "Group3", "Group4", "Group5" }, 1 },
    { "inoutfun", { "Index", "EventType", "InAddr", "OutType", "OutAddr", "OutTime", "Reserved" }, 1 }
};
#define TABLES ((int)(sizeof(tables) / sizeof(tables[0])))

struct row
{
    struct row *next;
    char *values[MAX_FIELDS]; /* NULL: never written, reads as 0 */
};

struct panel
{
    char ip[16];
    struct row *rows[TABLES];
    char *events; /* real-time events not yet read, each line ended by "\r\n" */
};

static struct panel panels[MAX_PANELS];
static int panelCount;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int find_table(const char *name)
{
    int t;

    for (t = 0; t < TABLES; t++)
        if (!strcmp(tables[t].name, name))
            return t;
    return -1;
}

static int find_field(int t, const char *name, size_t length)
{
    int f;

    for (f = 0; tables[t].fields[f]; f++)
        if (strlen(tables[t].fields[f]) == length && !strncmp(tables[t].fields[f], name, length))
            return f;
    return -1;
}

static const char *get(const struct row *r, int f)
{
    return r->values[f] ? r->values[f] : "0";
}

/* Splits "Name=Value\tName=Value" in place; values[f] points at field f's value, NULL where not given. */
static int parse(int t, char *text, char **values)
{
    char *save, *pair, *equals;
    int f;

    memset(values, 0, MAX_FIELDS * sizeof(char *));
    if (!strcmp(text, "*"))
        return 0;
    for (pair = strtok_r(text, "\t", &save); pair; pair = strtok_r(NULL, "\t", &save))
    {
        equals = strchr(pair, '=');
        f = equals ? find_field(t, pair, equals - pair) : -1;
        if (f < 0)
            return -1;
        values[f] = equals + 1;
    }
    return 0;
}

static int matches(const struct row *r, char **filter)
{
    int f;

    for (f = 0; f < MAX_FIELDS; f++)
        if (filter[f] && strcmp(get(r, f), filter[f]))
            return 0;
    return 1;
}

static int same_keys(int t, const struct row *r, char **values)
{
    int f;

    if (!tables[t].keys)
        return 0;
    for (f = 0; f < MAX_FIELDS; f++)
        if ((tables[t].keys >> f & 1) && strcmp(get(r, f), values[f] ? values[f] : "0"))
            return 0;
    return 1;
}

/* Queues a swipe as "yyyy-MM-dd HH:mm:ss,Pin,Cardno,DoorID,EventType,InOutState,Verified\r\n". */
static void queue_event(struct panel *p, const struct row *r)
{
    long time = atol(get(r, 6));
    char line[256];
    size_t length = strlen(p->events);
    int n = snprintf(line, sizeof line, "%04ld-%02ld-%02ld %02ld:%02ld:%02ld,%s,%s,%s,%s,%s,%s\r\n",
        time / 32140800 + 2000, time / 2678400 % 12 + 1, time / 86400 % 31 + 1, time / 3600 % 24,
        time / 60 % 60, time % 60, get(r, 1), get(r, 0), get(r, 3), get(r, 4), get(r, 5), get(r, 2));

    if (n >= (int)sizeof line)
        return;
    p->events = realloc(p->events, length + n + 1);
    memcpy(p->events + length, line, n + 1);
}

static int append(char *buffer, int buffersize, int *used, const char *text)
{
    int length = strlen(text);

    if (*used + length >= buffersize)
        return -1;
    memcpy(buffer + *used, text, length + 1);
    *used += length;
    return 0;
}

/* Appends a line of the shown fields: their names where r is NULL, else the values of row r. */
static int append_line(char *buffer, int buffersize, int *used, int t, const int *shown, int n, const struct row *r)
{
    int i, result = 0;

    for (i = 0; i < n; i++)
        result |= append(buffer, buffersize, used, i ? "," : "")
            | append(buffer, buffersize, used, r ? get(r, shown[i]) : tables[t].fields[shown[i]]);
    return result | append(buffer, buffersize, used, "\r\n");
}

void *Connect(const char *parameters)
{
    const char *start = strstr(parameters, "ipaddress=");
    char ip[16];
    struct in_addr address;
    struct panel *p = NULL;
    size_t length;
    int i;

    if (!start)
        return NULL;
    start += strlen("ipaddress=");
    length = strcspn(start, ",");
    if (length >= sizeof ip)
        return NULL;
    memcpy(ip, start, length);
    ip[length] = 0;
    if (inet_pton(AF_INET, ip, &address) != 1)
        return NULL;
    pthread_mutex_lock(&lock);
    for (i = 0; i < panelCount && strcmp(panels[i].ip, ip); i++)
        ;
    if (i == panelCount && panelCount < MAX_PANELS)
    {
        strcpy(panels[i].ip, ip);
        panels[i].events = strdup("");
        panelCount++;
    }
    if (i < panelCount)
        p = &panels[i];
    pthread_mutex_unlock(&lock);
    return p;
}

void Disconnect(void *h)
{
}

int ControlDevice(void *h, int operationid, int param1, int param2, int param3, int param4, const char *options)
{
    if (!h)
        return -1;
    fprintf(stderr, "plcommpro stand-in %s: ControlDevice %d %d %d %d %d\n", ((struct panel *)h)->ip,
        operationid, param1, param2, param3, param4);
    return 0;
}

int SetDeviceParam(void *h, const char *itemvalues)
{
    if (!h)
        return -1;
    fprintf(stderr, "plcommpro stand-in %s: SetDeviceParam %s\n", ((struct panel *)h)->ip, itemvalues);
    return 0;
}

/* Writes records separated by "\r\n": a record whose key fields match a row updates the fields it gives. */
int SetDeviceData(void *h, const char *tablename, const char *data, const char *options)
{
    struct panel *p = h;
    int t = find_table(tablename), result = 0, f;
    char *text, *record, *save, *values[MAX_FIELDS];
    struct row *r, **end;

    if (!p || t < 0)
        return -1;
    pthread_mutex_lock(&lock);
    text = strdup(data);
    for (record = strtok_r(text, "\r\n", &save); record; record = strtok_r(NULL, "\r\n", &save))
    {
        if (parse(t, record, values) < 0)
        {
            result = -1;
            break;
        }
        for (end = &p->rows[t]; (r = *end) && !same_keys(t, r, values); end = &r->next)
            ;
        if (!r)
            r = *end = calloc(1, sizeof(struct row));
        for (f = 0; f < MAX_FIELDS; f++)
            if (values[f])
            {
                free(r->values[f]);
                r->values[f] = strdup(values[f]);
            }
        if (t == TRANSACTION)
            queue_event(p, r);
    }
    free(text);
    pthread_mutex_unlock(&lock);
    return result;
}

/* Writes a header line of the field names, then a line a matching row; returns the row count. */
int GetDeviceData(void *h, char *buffer, int buffersize, const char *tablename, const char *filename,
    const char *filter, const char *options)
{
    struct panel *p = h;
    int t = find_table(tablename), shown[MAX_FIELDS], n = 0, f, used = 0, count = 0, result = 0;
    char *names, *name, *save, *text, *conditions[MAX_FIELDS];
    struct row *r;

    if (!p || t < 0 || buffersize < 1)
        return -1;
    names = strdup(filename);
    text = strdup(filter);
    if (!*names || !strcmp(names, "*"))
        for (f = 0; tables[t].fields[f]; f++)
            shown[n++] = f;
    else
        for (name = strtok_r(names, "\t", &save); name && n < MAX_FIELDS; name = strtok_r(NULL, "\t", &save))
            if ((shown[n++] = find_field(t, name, strlen(name))) < 0)
                result = -1;
    if (parse(t, text, conditions) < 0)
        result = -1;
    pthread_mutex_lock(&lock);
    buffer[0] = 0;
    if (result == 0)
        result = append_line(buffer, buffersize, &used, t, shown, n, NULL);
    for (r = p->rows[t]; r && result == 0; r = r->next)
        if (matches(r, conditions))
        {
            result = append_line(buffer, buffersize, &used, t, shown, n, r);
            count++;
        }
    pthread_mutex_unlock(&lock);
    free(names);
    free(text);
    return result ? -1 : count;
}

/* Deletes the rows that match the filter, every row for an empty filter or "*". */
int DeleteDeviceData(void *h, const char *tablename, const char *data, const char *options)
{
    struct panel *p = h;
    int t = find_table(tablename), f;
    char *text, *conditions[MAX_FIELDS];
    struct row *r, **link;

    if (!p || t < 0)
        return -1;
    text = strdup(data);
    if (parse(t, text, conditions) < 0)
    {
        free(text);
        return -1;
    }
    pthread_mutex_lock(&lock);
    for (link = &p->rows[t]; (r = *link);)
    {
        if (!matches(r, conditions))
        {
            link = &r->next;
            continue;
        }
        *link = r->next;
        for (f = 0; f < MAX_FIELDS; f++)
            free(r->values[f]);
        free(r);
    }
    pthread_mutex_unlock(&lock);
    free(text);
    return 0;
}

/* Moves as many whole queued events as fit into buffer, NUL-terminated; returns their count. */
int GetRTLog(void *h, char *buffer, int buffersize)
{
    struct panel *p = h;
    char *end;
    int length = 0, count = 0;

    if (!p || buffersize < 1)
        return -1;
    pthread_mutex_lock(&lock);
    while ((end = strstr(p->events + length, "\r\n")) && end + 2 - p->events < buffersize)
    {
        length = end + 2 - p->events;
        count++;
    }
    memcpy(buffer, p->events, length);
    buffer[length] = 0;
    memmove(p->events, p->events + length, strlen(p->events + length) + 1);
    pthread_mutex_unlock(&lock);
    return count;
}
