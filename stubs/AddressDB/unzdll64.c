/* Stand-in for unzdll64.dll (the native address-verification database engine that WelreRio.AddressDB P/Invokes). */
/* It parses and standardizes US addresses and checks their city/state/ZIP against zipdata.txt, shipped beside it. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define F 64 /* one text field of a session */

enum { GOOD = 0, BADCSZ = 50, NODATA = 51, BADSTR = 52, BADNBR = 53, BADZIP = 60, ZNF = 61, OPENERR = 102 };

typedef struct { char zip[6], type[2], city[29], state[3], county[26], fips[4], area[4], tz[7]; } ZipRec;

typedef struct {
    ZipRec *zips; int nzips; long expires;
    int result, total, zip4s, zip5s;
    char firm[F], urb[F], nbr[F], predir[F], street[F], suffix[F], postdir[F], secytype[F], secynbr[F],
         pob[F], rr[F], hc[F], city[F], state[F], zip5[F], zip4[F], type[F];
    const ZipRec *rec;
} Session;

static int g_error;

static const char *dirs[][2] = { {"NORTH","N"},{"SOUTH","S"},{"EAST","E"},{"WEST","W"},{"NORTHEAST","NE"},{"NORTHWEST","NW"},
    {"SOUTHEAST","SE"},{"SOUTHWEST","SW"},{"N",0},{"S",0},{"E",0},{"W",0},{"NE",0},{"NW",0},{"SE",0},{"SW",0} };
static const char *suffixes[][2] = { {"STREET","ST"},{"AVENUE","AVE"},{"AV","AVE"},{"ROAD","RD"},{"DRIVE","DR"},{"BOULEVARD","BLVD"},
    {"LANE","LN"},{"COURT","CT"},{"PLACE","PL"},{"TERRACE","TER"},{"PARKWAY","PKWY"},{"HIGHWAY","HWY"},{"CIRCLE","CIR"},
    {"WAY","WAY"},{"SQUARE","SQ"},{"TRAIL","TRL"},{"ST",0},{"AVE",0},{"RD",0},{"DR",0},{"BLVD",0},{"LN",0},{"CT",0},{"PL",0},
    {"TER",0},{"PKWY",0},{"HWY",0},{"CIR",0},{"SQ",0},{"TRL",0} };
static const char *units[][2] = { {"APARTMENT","APT"},{"SUITE","STE"},{"FLOOR","FL"},{"ROOM","RM"},{"BUILDING","BLDG"},
    {"DEPARTMENT","DEPT"},{"#","#"},{"APT",0},{"STE",0},{"UNIT",0},{"FL",0},{"RM",0},{"BLDG",0},{"DEPT",0} };

/* Returns the standard abbreviation of word in table, or 0 when the word is not in it. */
static const char *lookup(const char *table[][2], int n, const char *word)
{
    for (int i = 0; i < n; i++)
        if (!strcmp(table[i][0], word)) return table[i][1] ? table[i][1] : table[i][0];
    return 0;
}
#define LOOKUP(t, w) lookup(t, sizeof(t) / sizeof(t[0]), w)

static void put(char *dst, const char *src) { snprintf(dst, F, "%s", src ? src : ""); }

/* Copies src to a caller's buffer, cut to the field length the interface gives for it. */
static void out(char *dst, const char *src, int len) { if (dst) snprintf(dst, len + 1, "%s", src ? src : ""); }

/* Upper-cases text and splits it into words at blanks and punctuation; '#' is a word of its own. */
static int words(const char *text, char w[][F], int max)
{
    int n = 0, k = 0;
    for (const char *p = text ? text : "";; p++) {
        int c = (unsigned char)*p;
        int sep = !c || isspace(c) || c == ',' || c == '.' || c == '#';
        if (!sep && k < F - 1) w[n][k++] = (char)toupper(c);
        if (sep && k) { w[n][k] = 0; if (n < max - 1) n++; k = 0; }
        if (c == '#' && n < max - 1) strcpy(w[n++], "#");
        if (!c) break;
    }
    return n;
}

static void join(char *dst, char w[][F], int from, int to)
{
    dst[0] = 0;
    for (int i = from; i < to; i++) {
        if (dst[0] && strlen(dst) + 1 < F) strcat(dst, " ");
        strncat(dst, w[i], F - 1 - strlen(dst));
    }
}

static int allDigits(const char *s) { if (!*s) return 0; for (; *s; s++) if (!isdigit((unsigned char)*s)) return 0; return 1; }

/* Splits a delivery line into number, directions, street, suffix, unit or box/route parts. */
static void parseDelivery(Session *s, const char *line)
{
    char w[24][F]; int n = words(line, w, 24), a = 0;
    s->nbr[0] = s->predir[0] = s->street[0] = s->suffix[0] = s->postdir[0] = s->secytype[0] = s->secynbr[0] = 0;
    s->pob[0] = s->rr[0] = s->hc[0] = 0;
    put(s->type, n ? "Street" : "");
    if (n >= 3 && !strcmp(w[0], "PO") && !strcmp(w[1], "BOX")) { join(s->pob, w, 2, n); put(s->type, "POBOX"); return; }
    if (n >= 4 && !strcmp(w[0], "P") && !strcmp(w[1], "O") && !strcmp(w[2], "BOX")) { join(s->pob, w, 3, n); put(s->type, "POBOX"); return; }
    int route = !n ? 0 : !strcmp(w[0], "RR") || !strcmp(w[0], "HC") ? 1 : n >= 3 && ((!strcmp(w[0], "RURAL") && !strcmp(w[1], "ROUTE"))
        || (!strcmp(w[0], "HIGHWAY") && !strcmp(w[1], "CONTRACT"))) ? 2 : 0;
    if (route && n > route) { /* RR 2 BOX 15: the route number, then the box as the secondary part */
        put(w[0][0] == 'R' ? s->rr : s->hc, w[route]); put(s->type, w[0][0] == 'R' ? "RR" : "HC");
        if (n > route + 2 && !strcmp(w[route + 1], "BOX")) { put(s->secytype, "BOX"); join(s->secynbr, w, route + 2, n); }
        return;
    }
    if (n == 2 && !strcmp(w[0], "GENERAL") && !strcmp(w[1], "DELIVERY")) { put(s->type, "General Delivery"); return; }
    if (n && isdigit((unsigned char)w[0][0])) put(s->nbr, w[a++]);
    for (int i = a; i < n; i++) {
        const char *u = LOOKUP(units, w[i]);
        if (u && i > a && i + 1 < n) {
            put(s->secytype, u); join(s->secynbr, w, i + 1 + (strcmp(w[i + 1], "#") == 0 && i + 2 < n), n);
            n = i; put(s->type, "Hi-Rise");
            break;
        }
    }
    if (n - a > 1 && LOOKUP(dirs, w[a])) put(s->predir, LOOKUP(dirs, w[a++]));
    if (n - a > 1 && LOOKUP(dirs, w[n - 1])) put(s->postdir, LOOKUP(dirs, w[--n]));
    if (n - a > 1 && LOOKUP(suffixes, w[n - 1])) put(s->suffix, LOOKUP(suffixes, w[--n]));
    join(s->street, w, a, n);
}

/* Splits a last line "CITY ST 12345-6789" (comma optional) into city, state, ZIP and ZIP+4. */
static void parseLastLine(Session *s, const char *line)
{
    char w[16][F]; int n = words(line, w, 16);
    s->city[0] = s->state[0] = s->zip5[0] = s->zip4[0] = 0;
    if (n) {
        char *dash = strchr(w[n - 1], '-');
        if (dash) *dash = 0;
        if (allDigits(w[n - 1])) { put(s->zip5, w[n - 1]); if (dash) put(s->zip4, dash + 1); n--; }
    }
    if (n >= 2 && strlen(w[n - 1]) == 2 && isalpha((unsigned char)w[n - 1][0])) put(s->state, w[--n]);
    join(s->city, w, 0, n);
}

static const ZipRec *findZip(Session *s, const char *zip)
{
    for (int i = 0; i < s->nzips; i++) if (!strcmp(s->zips[i].zip, zip)) return &s->zips[i];
    return 0;
}

/* Checks the parsed city/state/ZIP against the data: fills what is missing, reports what disagrees. */
static int checkCsz(Session *s)
{
    s->rec = 0;
    if (s->zip5[0]) {
        if (strlen(s->zip5) != 5 || !allDigits(s->zip5) || (s->zip4[0] && (strlen(s->zip4) != 4 || !allDigits(s->zip4)))) return BADZIP;
        const ZipRec *r = findZip(s, s->zip5);
        if (!r) return ZNF;
        if ((s->state[0] && strcmp(s->state, r->state)) || (s->city[0] && strcmp(s->city, r->city))) return BADCSZ;
        s->rec = r;
    } else {
        for (int i = 0; i < s->nzips; i++)
            if (!strcmp(s->zips[i].city, s->city) && !strcmp(s->zips[i].state, s->state)) {
                if (s->rec) return BADCSZ; /* city has more than one ZIP: it cannot be chosen */
                s->rec = &s->zips[i];
            }
        if (!s->rec) return BADCSZ;
    }
    put(s->city, s->rec->city); put(s->state, s->rec->state); put(s->zip5, s->rec->zip);
    return GOOD;
}

static void count(Session *s)
{
    s->total++;
    if (s->result == GOOD) { if (s->zip4[0]) s->zip4s++; else s->zip5s++; }
}

/* Finds zipdata.txt in the folder this library was loaded from. */
static FILE *openData(void)
{
    Dl_info info; char path[4096];
    if (!dladdr((void *)openData, &info) || !info.dli_fname) return 0;
    snprintf(path, sizeof path, "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "zipdata.txt");
    return fopen(path, "r");
}

static void *init(void)
{
    FILE *f = openData();
    if (!f) { g_error = OPENERR; return 0; }
    Session *s = calloc(1, sizeof *s);
    char line[256];
    while (fgets(line, sizeof line, f)) {
        if (line[0] == '#' || line[0] == '\n') continue;
        if (!strncmp(line, "EXPIRES|", 8)) { s->expires = atol(line + 8); continue; }
        ZipRec r; memset(&r, 0, sizeof r);
        if (sscanf(line, "%5[^|]|%1[^|]|%28[^|]|%2[^|]|%25[^|]|%3[^|]|%3[^|]|%6[^|\n]",
                   r.zip, r.type, r.city, r.state, r.county, r.fips, r.area, r.tz) != 8) { g_error = OPENERR + 1; continue; }
        s->zips = realloc(s->zips, (size_t)(s->nzips + 1) * sizeof r);
        s->zips[s->nzips++] = r;
    }
    fclose(f);
    g_error = 0;
    return s;
}

int UNZ_ERROR(void) { return g_error; }
void *UNZ_INIT(void) { return init(); }
void *UNZ_INIT_EX(void) { return init(); }
int UNZ_TERM(Session *s) { if (!s) return 0; free(s->zips); free(s); return 1; }

int UNZ_DAYSTOEXPIRE(void)
{
    Session *s = init();
    if (!s) return -1;
    struct tm e = {0};
    e.tm_year = (int)(s->expires / 10000) - 1900; e.tm_mon = (int)(s->expires / 100 % 100) - 1; e.tm_mday = (int)(s->expires % 100);
    UNZ_TERM(s);
    return (int)((mktime(&e) - time(0)) / 86400);
}

int UNZ_CHECKADDRESS(Session *s, const char *firm, const char *urb, const char *delivery, const char *lastLine)
{
    put(s->firm, firm); put(s->urb, urb);
    for (char *p = s->firm; *p; p++) *p = (char)toupper((unsigned char)*p);
    for (char *p = s->urb; *p; p++) *p = (char)toupper((unsigned char)*p);
    parseDelivery(s, delivery);
    parseLastLine(s, lastLine);
    if (!s->type[0]) s->result = NODATA;
    else if (!strcmp(s->type, "Street") || !strcmp(s->type, "Hi-Rise"))
        s->result = !s->street[0] ? BADSTR : !s->nbr[0] || !allDigits(s->nbr) ? BADNBR : checkCsz(s);
    else if ((s->pob[0] && !allDigits(s->pob)) || (!strcmp(s->type, "RR") && !s->rr[0])) s->result = BADNBR;
    else s->result = checkCsz(s);
    if (s->result == BADZIP || s->result == ZNF) s->result = BADCSZ;
    count(s);
    return s->result;
}

int UNZ_CHECKLASTLINE(Session *s, const char *line)
{
    parseDelivery(s, ""); parseLastLine(s, line);
    s->result = checkCsz(s);
    count(s);
    return s->result;
}

int UNZ_CHECKZIP(Session *s, const char *zip, const char *cityState)
{
    parseDelivery(s, "");
    char line[2 * F]; snprintf(line, sizeof line, "%s %s", cityState ? cityState : "", zip ? zip : "");
    parseLastLine(s, line);
    if (!s->zip5[0]) return s->result = BADZIP;
    return s->result = checkCsz(s);
}

static void deliveryLine(Session *s, char *dst)
{
    char w[12][F]; int n = 0;
    const char *box = s->pob[0] ? "PO BOX" : s->rr[0] ? "RR" : s->hc[0] ? "HC" : 0;
    if (box) { put(w[n++], box); put(w[n++], s->pob[0] ? s->pob : s->rr[0] ? s->rr : s->hc); }
    else if (!strcmp(s->type, "General Delivery")) put(w[n++], "GENERAL DELIVERY");
    const char *parts[] = { s->nbr, s->predir, s->street, s->suffix, s->postdir, s->secytype, s->secynbr };
    for (int i = 0; i < 7; i++) if (parts[i][0]) put(w[n++], parts[i]);
    join(dst, w, 0, n);
}

static void zipText(Session *s, char *dst) { snprintf(dst, F, s->zip4[0] ? "%s-%s" : "%s", s->zip5, s->zip4); }

void UNZ_GETSTDADDRESS(Session *s, char *firm, char *urb, char *delivery, char *lastLine)
{
    char d[F], z[F], l[2 * F];
    deliveryLine(s, d); zipText(s, z);
    snprintf(l, sizeof l, "%s %s %s", s->city, s->state, z);
    out(firm, s->firm, 50); out(urb, s->urb, 28); out(delivery, d, 50); out(lastLine, l, 50);
}

void UNZ_GETERRORTEXT(Session *s, char *text)
{
    const char *t = "";
    switch (s->result) {
    case GOOD: t = "Good address"; break;
    case BADCSZ: t = "Bad city/state/ZIP combination"; break;
    case NODATA: t = "No address given"; break;
    case BADSTR: t = "Bad street"; break;
    case BADNBR: t = "Bad number"; break;
    case BADZIP: t = "Bad ZIP code"; break;
    case ZNF: t = "ZIP Code not found in database"; break;
    }
    out(text, t, 80);
}

/* One Y/N per part found in the last address: number, street, unit, city, state, ZIP, ZIP+4. */
void UNZ_GETADDRESSFLAGS(Session *s, char *flags)
{
    const char *parts[] = { s->nbr, s->street, s->secynbr, s->city, s->state, s->zip5, s->zip4 };
    char f[8];
    for (int i = 0; i < 7; i++) f[i] = parts[i][0] ? 'Y' : 'N';
    f[7] = 0;
    out(flags, f, 30);
}

void UNZ_GETADDRESSTYPE(Session *s, char *type) { out(type, s->result == GOOD ? s->type : "Unknown", 20); }
void UNZ_GETZIPTYPE(Session *s, char *type) { out(type, s->rec ? s->rec->type : "", 1); }
void UNZ_GETCITYSTZIP(Session *s, char *city, char *state, char *zip)
{
    char z[F]; zipText(s, z);
    out(city, s->city, 28); out(state, s->state, 2); out(zip, z, 10);
}
void UNZ_GETCITY(Session *s, char *city) { out(city, s->city, 28); }
void UNZ_GETSTATE(Session *s, char *state) { out(state, s->state, 2); }
void UNZ_GETZIP(Session *s, char *zip) { char z[F]; zipText(s, z); out(zip, z, 10); }

void UNZ_GETSTREETPARTS(Session *s, char *number, char *street, char *unit)
{
    char w[4][F], st[F], u[F]; int n = 0;
    const char *parts[] = { s->predir, s->street, s->suffix, s->postdir };
    for (int i = 0; i < 4; i++) if (parts[i][0]) put(w[n++], parts[i]);
    join(st, w, 0, n);
    snprintf(u, F, s->secytype[0] ? "%s %s" : "%s%s", s->secytype, s->secynbr);
    out(number, s->nbr, 24); out(street, st, 34); out(unit, u, 24);
}
void UNZ_GETSTREETNUMBER(Session *s, char *number) { out(number, s->nbr, 24); }
void UNZ_GETSTREETNAME(Session *s, char *street) { out(street, s->street, 34); }
void UNZ_GETSECONDARY(Session *s, char *unit) { char x[F], y[F]; UNZ_GETSTREETPARTS(s, x, y, unit); }

/* Delivery point digits: the last two digits of the primary (or box) number, then the check digit
   that makes the sum of all ZIP, ZIP+4 and delivery point digits a multiple of ten. */
void UNZ_GETDPBC(Session *s, char *dpbc)
{
    const char *nbr = s->pob[0] ? s->pob : s->nbr;
    char d[4] = "";
    if (s->result == GOOD && allDigits(nbr)) {
        size_t len = strlen(nbr);
        int sum = 0;
        snprintf(d, 3, "%s%s", len < 2 ? "0" : "", nbr + (len < 2 ? 0 : len - 2));
        char digits[F]; snprintf(digits, F, "%s%s%s", s->zip5, s->zip4, d);
        for (char *p = digits; *p; p++) sum += *p - '0';
        d[2] = (char)('0' + (10 - sum % 10) % 10); d[3] = 0;
    }
    out(dpbc, d, 3);
}

void UNZ_GETCOUNTY(Session *s, char *county) { out(county, s->rec ? s->rec->county : "", 25); }
void UNZ_GETCNTYFIPS(Session *s, char *fips) { out(fips, s->rec ? s->rec->fips : "", 3); }
void UNZ_GETAREACODE(Session *s, char *area) { out(area, s->rec ? s->rec->area : "", 3); }
int UNZ_GETTIMEZONE(Session *s, char *tz) { out(tz, s->rec ? s->rec->tz : "", 6); return s->rec ? GOOD : NODATA; }
/* The data holds no street ranges or congressional districts: these come back empty. */
void UNZ_GETADDRRANGE(Session *s, char *range) { out(range, "", 50); }
void UNZ_GETCONGDIST(Session *s, char *dist) { out(dist, "", 4); }

void UNZ_GETSTATS(Session *s, char *total, char *zip4, char *zip5, char *crrt)
{
    char t[F];
    snprintf(t, F, "%d", s->total); out(total, t, 10);
    snprintf(t, F, "%d", s->zip4s); out(zip4, t, 10);
    snprintf(t, F, "%d", s->zip5s); out(zip5, t, 10);
    out(crrt, "0", 10);
}

/* Writes the summary of this session's checks (the counts of a CASS summary form) to a file. */
int UNZ_BUILD3553(Session *s, char *fileName)
{
    FILE *f = fopen(fileName, "w");
    if (!f) return 0;
    fprintf(f, "Total addresses checked: %d\nZIP+4 coded: %d\n5-digit coded: %d\nCarrier route coded: 0\n", s->total, s->zip4s, s->zip5s);
    return fclose(f) == 0;
}

int UNZ_GETMATCHCOUNT(Session *s) { return s->result == GOOD ? 1 : 0; }

int UNZ_GETMATCHADDR(Session *s, int item, char *l1, char *l2, char *l3, char *l4)
{
    if (item != 0 || s->result != GOOD) return 0;
    UNZ_GETSTDADDRESS(s, l1, l2, l3, l4);
    return 1;
}

/* The data lists ZIP codes, not streets, so no city has streets to list. */
int UNZ_GETSTREETCOUNT(Session *s, char *cityState) { return 0; }
int UNZ_GETSTREETITEM(Session *s, int index, char *street) { out(street, "", 34); return 0; }

void UNZ_GETADDRCOMP(Session *s, char *nbr, char *predir, char *street, char *suffix, char *postdir, char *secyType,
                     char *secyNbr, char *pob, char *rr, char *hc, char *city, char *state, char *zip5, char *zip4)
{
    out(nbr, s->nbr, 24); out(predir, s->predir, 4); out(street, s->street, 34); out(suffix, s->suffix, 6);
    out(postdir, s->postdir, 4); out(secyType, s->secytype, 6); out(secyNbr, s->secynbr, 10); out(pob, s->pob, 10);
    out(rr, s->rr, 6); out(hc, s->hc, 6); out(city, s->city, 28); out(state, s->state, 2); out(zip5, s->zip5, 5);
    out(zip4, s->zip4, 4);
}
