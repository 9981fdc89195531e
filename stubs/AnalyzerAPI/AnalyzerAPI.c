/*
 * Stand-in for the analyzer's native device library AnalyzerAPI.dll (not the real library).
 *
 * The USB analyzer is hardware and is not rebuilt here: this plain stand-in keeps, per instance,
 * the state that the wrapper's callers set and read back (connection, module memory at 0xA0/0xA2
 * whose byte 0x7F selects the upper page, a separate target-mode EEPROM, pin modes and levels,
 * bus direction, master/target configuration, sample periods), and fixed readings for the analog
 * channels. I2C_Monitor replays the last master transaction as SCL/SDA samples. The I2C decoders
 * (edges, bits, packets, clock stretching, and the direct decode that chains the first three)
 * decode whatever arrays they are given.
 *
 * Built with gcc as libAnalyzerAPI.dll.so, which DllImport("AnalyzerAPI.dll") loads on Linux.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define API __declspec(dllexport)
#else
#define API __attribute__((visibility("default")))
#endif

typedef uint8_t ok8;

enum { SYM_START, SYM_BYTE, SYM_STOP };
enum { MAX_SYMS = 1024, PULLUP_COUNT = 3742, VCC_COUNT = 2703, ADC_HIGH = 4095 };

typedef struct { uint8_t lower[128]; uint8_t upper[256][128]; } mem_t;
typedef struct { uint8_t kind, val, ack; } sym_t;
typedef struct {
    int32_t type; int connected;
    mem_t mod[2]; uint8_t ptr[2];   /* module: [0]=0xA0 [1]=0xA2 */
    mem_t tgt[2];                   /* target-mode EEPROM */
    uint8_t sig_mode[16], sig_level[16], bus_dir;
    uint16_t m_speed, m_max, s_max; uint8_t m_en, s_en;
    double i2c_period, vcc_period;
    sym_t rec[MAX_SYMS]; int nrec, open;
} analyzer_t;

#define DEV(h) analyzer_t *a = (analyzer_t *)(h); if (!a || !a->connected) return 0

static int slot(uint8_t sa)
{
    sa &= 0xFE;
    return sa == 0xA0 ? 0 : sa == 0xA2 ? 1 : -1;
}

static uint8_t *cell(mem_t *m, uint8_t off)
{
    return off < 128 ? &m->lower[off] : &m->upper[m->lower[127]][off - 128];
}

/* Sample period code k = 1..8 gives 0.25 * 2^(k-1) us, kept in *store and returned in *period. */
static ok8 set_period(double *store, uint8_t idx, double *period)
{
    if (idx < 1 || idx > 8) return 0;
    *period = *store = 0.25 * (double)(1 << (idx - 1));
    return 1;
}

API void *CreateAnalyzerWrapper(int32_t type)
{
    analyzer_t *a = calloc(1, sizeof(analyzer_t));
    if (!a) return NULL;
    a->type = type;
    memset(a->sig_mode, 1, sizeof a->sig_mode);
    a->bus_dir = 1;
    a->m_speed = 100;
    a->i2c_period = a->vcc_period = 0.25;
    return a;
}

API void DestroyAnalyzerWrapper(void *h) { free(h); }

API ok8 OpenUSBPort(void *h)
{
    if (!h) return 0;
    ((analyzer_t *)h)->connected = 1;
    return 1;
}

API ok8 CloseUSBPort(void *h)
{
    if (!h) return 0;
    ((analyzer_t *)h)->connected = 0;
    return 1;
}

API int32_t GetDeviceCount(void *h) { return h ? 1 : 0; }

API ok8 Ping(void *h, uint8_t *buf)
{
    DEV(h);
    memset(buf, 0, 25);
    buf[0] = (uint8_t)a->type;
    buf[1] = 23;
    memcpy(buf + 2, "2000-01-01 00:00:00", 19);
    return 1;
}

API ok8 VCC_Monitor(void *h, uint8_t idx, uint16_t n, uint16_t *data)
{
    DEV(h);
    if (idx > 2) return 0;
    for (int i = 0; i < n; i++) data[i] = VCC_COUNT;
    return 1;
}

API ok8 VCC_Monitor_Config(void *h, uint8_t idx, double *period)
{
    DEV(h);
    return set_period(&a->vcc_period, idx, period);
}

API ok8 VCC_Monitor_Config_Status(void *h, double *period)
{
    DEV(h);
    *period = a->vcc_period;
    return 1;
}

API ok8 I2C_Monitor_Config(void *h, uint8_t idx, double *period)
{
    DEV(h);
    return set_period(&a->i2c_period, idx, period);
}

API ok8 I2C_Monitor_Config_Status(void *h, double *period)
{
    DEV(h);
    *period = a->i2c_period;
    return 1;
}

/* ---- transaction record: what the last master transaction put on the bus ---- */

static void push(analyzer_t *a, uint8_t kind, uint8_t val, uint8_t ack)
{
    if (a->nrec < MAX_SYMS) a->rec[a->nrec++] = (sym_t){ kind, val, ack };
}

/* Starts or continues a record with the address byte; returns the memory slot, -1 on NACK, -2
 * when there is nothing to continue. */
static int begin(analyzer_t *a, uint8_t sa, uint8_t start, int read)
{
    if (start) {
        if (!a->open) a->nrec = 0;
        a->open = 1;
        push(a, SYM_START, 0, 0);
    } else if (!a->open) {
        return -2;
    }
    int s = slot(sa);
    push(a, SYM_BYTE, (uint8_t)((sa & 0xFE) | read), s < 0);
    if (s < 0) {
        push(a, SYM_STOP, 0, 0);
        a->open = 0;
    }
    return s;
}

static void end(analyzer_t *a, uint8_t stop)
{
    if (stop) {
        push(a, SYM_STOP, 0, 0);
        a->open = 0;
    }
}

API ok8 I2C_Master_Write(void *h, uint8_t sa, uint8_t *buf, uint8_t len, uint8_t start, uint8_t stop)
{
    DEV(h);
    int s = begin(a, sa, start, 0);
    if (s < 0) return 0;
    for (int i = 0; i < len; i++) {
        push(a, SYM_BYTE, buf[i], 0);
        if (i == 0) a->ptr[s] = buf[0];
        else *cell(&a->mod[s], a->ptr[s]++) = buf[i];
    }
    end(a, stop);
    return 1;
}

API ok8 I2C_Master_Read(void *h, uint8_t sa, uint8_t *buf, uint8_t len, uint8_t start, uint8_t stop)
{
    DEV(h);
    if (len == 0) return 0;
    int s = begin(a, sa, start, 1);
    if (s < 0) return 0;
    for (int i = 0; i < len; i++) {
        buf[i] = *cell(&a->mod[s], a->ptr[s]++);
        push(a, SYM_BYTE, buf[i], i == len - 1);
    }
    end(a, stop);
    return 1;
}

/* Line transitions of the recorded transaction, in time order. */
typedef struct { double t; uint8_t scl, level; } edge_t;
typedef struct { edge_t *e; int n; } wave_t;

static void at(wave_t *w, double t, uint8_t scl, uint8_t level)
{
    w->e[w->n++] = (edge_t){ t, scl, level };
}

API ok8 I2C_Monitor(void *h, int32_t free_run, uint32_t n, uint16_t *scl, uint16_t *sda)
{
    DEV(h);
    if (a->nrec == 0) {
        for (uint32_t i = 0; i < n; i++) scl[i] = sda[i] = ADC_HIGH;
        return free_run ? 1 : 0;
    }
    double T = 1000.0 / (a->m_speed ? a->m_speed : 100), t0 = 2 * T;
    wave_t w = { malloc(sizeof(edge_t) * (size_t)(a->nrec * 27 + 4)), 0 };
    if (!w.e) return 0;
    int busy = 0; /* a START has been sent and no STOP since */
    for (int k = 0; k < a->nrec; k++) {
        const sym_t *s = &a->rec[k];
        if (s->kind == SYM_START && !busy) {
            at(&w, t0, 0, 0);
            at(&w, t0 + T / 2, 1, 0);
            t0 += T / 2;
            busy = 1;
        } else if (s->kind == SYM_START) {
            at(&w, t0 + T / 4, 0, 1);
            at(&w, t0 + T / 2, 1, 1);
            at(&w, t0 + 3 * T / 4, 0, 0);
            at(&w, t0 + T, 1, 0);
            t0 += T;
        } else if (s->kind == SYM_BYTE) {
            for (int b = 8; b >= 0; b--) {
                at(&w, t0 + T / 4, 0, b ? (s->val >> (b - 1)) & 1 : s->ack);
                at(&w, t0 + T / 2, 1, 1);
                at(&w, t0 + T, 1, 0);
                t0 += T;
            }
        } else {
            at(&w, t0 + T / 4, 0, 0);
            at(&w, t0 + T / 2, 1, 1);
            at(&w, t0 + 3 * T / 4, 0, 1);
            t0 += T;
            busy = 0;
        }
    }
    uint8_t line[2] = { 1, 1 }; /* sda, scl */
    int e = 0;
    for (uint32_t i = 0; i < n; i++) {
        double t = i * a->i2c_period;
        while (e < w.n && w.e[e].t <= t + 1e-9) {
            line[w.e[e].scl] = w.e[e].level;
            e++;
        }
        sda[i] = line[0] ? ADC_HIGH : 0;
        scl[i] = line[1] ? ADC_HIGH : 0;
    }
    free(w.e);
    return 1;
}

API ok8 I2C_Bus_Direction(void *h, uint8_t mode)
{
    DEV(h);
    if (mode > 2) return 0;
    a->bus_dir = mode;
    return 1;
}

API ok8 I2C_Bus_Direction_Status(void *h, uint8_t *mode)
{
    DEV(h);
    *mode = a->bus_dir;
    return 1;
}

API ok8 I2C_Master_Config(void *h, uint16_t speed, uint8_t en, uint16_t max_stretch)
{
    DEV(h);
    if (speed > 400 || max_stretch > 3000) return 0;
    a->m_speed = speed;
    a->m_en = en;
    a->m_max = max_stretch;
    return 1;
}

API ok8 I2C_Master_Config_status(void *h, uint16_t *speed, uint8_t *en, uint16_t *max_stretch)
{
    DEV(h);
    *speed = a->m_speed;
    *en = a->m_en;
    *max_stretch = a->m_max;
    return 1;
}

API ok8 I2C_Slave_Config(void *h, uint8_t en, uint16_t max_stretch)
{
    DEV(h);
    if (max_stretch > 225) return 0;
    a->s_en = en;
    a->s_max = max_stretch;
    return 1;
}

API ok8 I2C_Slave_Config_Status(void *h, uint8_t *en, uint16_t *max_stretch)
{
    DEV(h);
    *en = a->s_en;
    *max_stretch = a->s_max;
    return 1;
}

API ok8 I2C_Slave_EEPROM_Write(void *h, uint8_t addr, uint8_t data, uint8_t sa)
{
    DEV(h);
    int s = slot(sa);
    if (s < 0) return 0;
    *cell(&a->tgt[s], addr) = data;
    return 1;
}

API ok8 I2C_Slave_EEPROM_Read(void *h, uint8_t addr, uint8_t *data, uint8_t sa)
{
    DEV(h);
    int s = slot(sa);
    if (s < 0) return 0;
    data[0] = *cell(&a->tgt[s], addr);
    return 1;
}

API ok8 Sig_Mode(void *h, uint8_t idx, uint8_t mode)
{
    DEV(h);
    if (idx >= 16 || mode > 2) return 0;
    a->sig_mode[idx] = mode;
    return 1;
}

API ok8 Sig_Mode_Status(void *h, uint8_t idx, uint8_t *mode)
{
    DEV(h);
    if (idx >= 16) return 0;
    *mode = a->sig_mode[idx];
    return 1;
}

API ok8 Sig_Monitor(void *h, uint8_t idx, uint16_t n, uint16_t *data)
{
    DEV(h);
    if (idx >= 16) return 0;
    for (int i = 0; i < n; i++) data[i] = a->sig_level[idx] ? ADC_HIGH : 0;
    return 1;
}

API ok8 Sig_Drive(void *h, uint8_t idx, uint8_t value)
{
    DEV(h);
    if (idx >= 16) return 0;
    a->sig_level[idx] = value != 0;
    return 1;
}

API ok8 Sig_Read(void *h, uint8_t idx, uint8_t *value)
{
    DEV(h);
    if (idx >= 16) return 0;
    *value = a->sig_level[idx];
    return 1;
}

API ok8 Sig_Meas_PullUP(void *h, uint8_t idx, uint16_t *data)
{
    DEV(h);
    if (idx >= 16) return 0;
    *data = PULLUP_COUNT;
    return 1;
}

API ok8 I2C_Bus_Meas_PullUP(void *h, uint8_t idx, uint16_t *data)
{
    DEV(h);
    if (idx > 1) return 0;
    *data = PULLUP_COUNT;
    return 1;
}

/* Called without the wrapper's lock: reads only constants and the connected flag. */
API ok8 Sig_Analogue_Monitor(void *h, uint8_t idx, uint16_t n, uint16_t *data)
{
    DEV(h);
    if (idx >= 16) return 0;
    for (int i = 0; i < n; i++) data[i] = PULLUP_COUNT;
    return 1;
}

/* ---- I2C decoders: they ignore the instance and decode the arrays they are given ---- */

static int digitise(double v, int was)
{
    return v >= 2.31 ? 1 : v <= 0.99 ? 0 : was;
}

API ok8 I2C_Get_Edges(void *h, double *x, double *yscl, double *ysda, int32_t len, double *starts,
    double *stops, double *xat1, double *ysdaat1, int32_t *xat1_len)
{
    (void)h;
    int ne = 0, ns = 0, np = 0;
    if (len > 0) {
        int c = yscl[0] >= 1.65, d = ysda[0] >= 1.65;
        for (int i = 1; i < len; i++) {
            int c2 = digitise(yscl[i], c), d2 = digitise(ysda[i], d);
            if (!c && c2) {
                xat1[ne] = x[i];
                ysdaat1[ne++] = ysda[i];
            }
            if (c && c2 && d && !d2) starts[ns++] = x[i];
            if (c && c2 && !d && d2) stops[np++] = x[i];
            c = c2;
            d = d2;
        }
    }
    for (int i = ne; i < len; i++) xat1[i] = ysdaat1[i] = 0;
    for (int i = ns; i < len; i++) starts[i] = 0;
    for (int i = np; i < len; i++) stops[i] = 0;
    *xat1_len = ne;
    return 1;
}

API ok8 I2C_ConvertYdataToBinary(void *h, double *xat1, double *starts, double *ysdaat1,
    int32_t *xat1_count, int32_t nstarts, double threshold, int32_t *bin)
{
    (void)h;
    int count = *xat1_count, k = 0, i = 0;
    while (i < count && (nstarts <= 0 || xat1[i] < starts[0])) xat1[i++] = -1;
    for (int g = 0; g < nstarts && i < count; g++) {
        int first = i;
        while (i < count && (g + 1 >= nstarts || xat1[i] < starts[g + 1])) i++;
        int bits = (i - first) / 9 * 9;
        for (int j = first; j < i; j++) {
            if (j - first < bits) bin[k++] = ysdaat1[j] > threshold;
            else xat1[j] = -1;
        }
    }
    for (int j = k; j < count; j++) bin[j] = 0;
    *xat1_count = k;
    return 1;
}

/* The packet a bit at time x belongs to: after starts[g], before the next START and the first
 * STOP after starts[g]; -1 if none. */
static int packet_of(double x, double *starts, int nstarts, double *stops, int nstops)
{
    int g = -1;
    while (g + 1 < nstarts && starts[g + 1] < x) g++;
    if (g < 0) return -1;
    for (int s = 0; s < nstops; s++)
        if (stops[s] > starts[g]) return x < stops[s] ? g : -1;
    return g;
}

/* The bytes of the bits (non -1 xat1, in step with bin[0..data_len-1]), 9 bits each, MSB first
 * and ACK dropped; pk[k] is the packet of byte k. Returns the byte count. */
static int packet_bytes(double *starts, int nstarts, double *stops, int nstops, double *xat1,
    int32_t *bin, int data_len, uint8_t *bytes, int *pk)
{
    int nb = 0, g = -1, nbits = 0, byte = 0;
    for (int i = 0, j = 0; j < data_len && (i == 0 || xat1[i] != 0); i++) {
        if (xat1[i] == -1) continue;
        int p = packet_of(xat1[i], starts, nstarts, stops, nstops);
        int bit = bin[j++];
        if (p < 0) continue;
        if (p != g) {
            g = p;
            nbits = 0;
        }
        if (nbits % 9 < 8) byte = ((byte << 1) | (bit & 1)) & 0xFF;
        if (++nbits % 9 == 0) {
            bytes[nb] = (uint8_t)byte;
            pk[nb++] = p;
        }
    }
    return nb;
}

API ok8 I2C_Get_Packets(void *h, double *starts, int32_t nstarts, double *stops, int32_t nstops,
    double *xat1, int32_t *bin, int32_t data_len, uint8_t *packet, double *pstarts)
{
    (void)h;
    size_t len = (size_t)(data_len > 0 ? data_len : 0);
    size_t cap = len * 3 + (size_t)(nstarts > 0 ? nstarts : 0) + 1;
    char *text = calloc(cap, 1);
    uint8_t *bytes = malloc(len / 9 + 1);
    int *pk = malloc(sizeof(int) * (len / 9 + 1));
    if (!text || !bytes || !pk) { free(text); free(bytes); free(pk); return 0; }
    int nb = packet_bytes(starts, nstarts, stops, nstops, xat1, bin, data_len, bytes, pk);
    size_t pos = 0;
    int g = -1;
    for (int b = 0; b < nb; b++) {
        for (; g < pk[b]; g++) if (g >= 0) text[pos++] = ',';
        pos += (size_t)sprintf(text + pos, b > 0 && pk[b - 1] == pk[b] ? " %02X" : "%02X", bytes[b]);
    }
    for (; g < nstarts - 1; g++) if (g >= 0) text[pos++] = ',';
    memcpy(packet, text, pos < len ? pos : len);
    free(text);
    free(bytes);
    free(pk);
    for (int k = 0; k < nstarts && k < 100; k++) pstarts[k] = starts[k];
    if (nstarts >= 0 && nstarts < 100) pstarts[nstarts] = 0;
    return nstarts > 0;
}

API ok8 I2C_ClockStretching(void *h, double i2c_period, double *starts, int32_t nstarts,
    double *stops, int32_t nstops, double *xat1, int32_t len, double *duration)
{
    (void)h;
    if (i2c_period <= 0) return 0;
    double *t = malloc(sizeof(double) * (size_t)(len > 0 ? len : 1));
    int *pk = malloc(sizeof(int) * (size_t)(len > 0 ? len : 1));
    if (!t || !pk) { free(t); free(pk); return 0; }
    int n = 0;
    for (int i = 0; n < len && (i == 0 || xat1[i] != 0); i++) {
        if (xat1[i] == -1) continue;
        t[n] = xat1[i];
        pk[n++] = packet_of(xat1[i], starts, nstarts, stops, nstops);
    }
    double nominal = -1;
    for (int i = 1; i < n; i++)
        if (pk[i] >= 0 && pk[i] == pk[i - 1] && (nominal < 0 || t[i] - t[i - 1] < nominal))
            nominal = t[i] - t[i - 1];
    int k = 0;
    for (int i = 1; i < n && nominal >= 0; i++)
        if (pk[i] >= 0 && pk[i] == pk[i - 1] && t[i] - t[i - 1] > nominal + 2 * i2c_period)
            duration[k++] = t[i] - t[i - 1] - nominal;
    if (k < len) duration[k] = 0;
    free(t);
    free(pk);
    return 1;
}

/* The edge, bit and packet steps in one call, at the program's 2.4 V threshold: the counts go to
 * edges, nstarts and nstops, and the decoded bytes, in bus order, to packet as raw values. */
API ok8 I2C_GetPacket_Direct(void *h, double *x, double *yscl, double *ysda, int32_t n, double *xat1,
    int32_t *edges, double *starts, int32_t *nstarts, double *stops, int32_t *nstops, uint8_t *packet)
{
    if (n <= 0) return 0;
    double *ysdaat1 = malloc(sizeof(double) * (size_t)n);
    int32_t *bin = malloc(sizeof(int32_t) * (size_t)n);
    int *pk = malloc(sizeof(int) * (size_t)n);
    if (!ysdaat1 || !bin || !pk) { free(ysdaat1); free(bin); free(pk); return 0; }
    I2C_Get_Edges(h, x, yscl, ysda, n, starts, stops, xat1, ysdaat1, edges);
    int ns = 0, np = 0, nbits = *edges;
    while (ns < n && starts[ns] != 0) ns++;
    while (np < n && stops[np] != 0) np++;
    I2C_ConvertYdataToBinary(h, xat1, starts, ysdaat1, &nbits, ns, 2.4, bin);
    packet_bytes(starts, ns, stops, np, xat1, bin, nbits, packet, pk);
    *nstarts = ns;
    *nstops = np;
    free(ysdaat1);
    free(bin);
    free(pk);
    return ns > 0;
}
